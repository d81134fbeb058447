/*
 * Fills one passbook row from a HistoryData. Both entry points reduce their tab to whether it is
 * the Buy tab, and that alone decides whether the price shows.
 */
using UnityEngine;
using Data;
using Common;

namespace Option
{
	/// <summary>
	/// A passbook row: date, what, how many, and for purchases the price.
	/// </summary>
	public class ListItem_Passbook : MonoBehaviour
	{
		public UILabel dateLabel;
		public UILabel nameLabel;
		public UILabel countLabel;
		public UILabel priceLabel;

		public void InitGemMode(HistoryData data, PassbookGemViewMode mode)
		{
			Init(data, mode == PassbookGemViewMode.Buy);
		}

		public void InitTicketMode(HistoryData data, PassbookTicketViewMode mode)
		{
			Init(data, mode == PassbookTicketViewMode.Buy);
		}

		void Init(HistoryData data, bool bought)
		{
			dateLabel.text = data.created.UnixToDateTime().ToString("yyyy/MM/dd HH:mm");
			nameLabel.text = data.name;
			countLabel.text = data.amount.ToString("N0");
			// The price text is written even while hidden; amounts and prices get digit grouping.
			priceLabel.gameObject.SetActive(bought);
			priceLabel.text = "¥" + data.price.ToString("N0");
		}
	}
}
