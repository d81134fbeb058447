using System;

namespace Common.Purchase
{
	/// <summary>
	/// A row of the gem shop: the pack, its gems (and campaign bonus) and price; a tap buys it.
	/// </summary>
	public class ListItem_StoreGem : ViewBase
	{
		StoreItemData m_data;
		Action<string> m_didTap;

		public void Init(StoreItemData data, Action<string> didTap)
		{
			m_data = data;
			m_didTap = didTap;

			GetScript<UILabel>("LabelName").text = data.ItemName;
			GetScript<UILabel>("LabelGem").text = data.TotalGemCount.ToString("N0");
			GetScript<UILabel>("LabelPrice").text = data.PriceText;
			var bonus = GetScript<UILabel>("LabelBonus");
			bonus.gameObject.SetActive(data.IsCampaign && data.BonusGemCount > 0);
			bonus.text = data.CampaignDescription;

			SetButtonMsg("BtnBuy", DidTapBuy);
		}

		void DidTapBuy()
		{
			m_didTap(m_data.ProductID);
		}
	}
}
