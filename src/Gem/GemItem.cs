using UnityEngine;
using Data;

namespace Gem
{
	public class GemItem : MonoBehaviour
	{
		/// <summary>
		/// ポップアップ参照
		/// </summary>
		public PopGemBuy popGemBuy;

		/// <summary>
		/// 課金アイテム
		/// </summary>
		[System.NonSerialized]
		public PaymentItemData paymentItemData;

		/// <summary>
		/// 宝石アイコン
		/// </summary>
		public UISprite spriteGem;
		/// <summary>
		/// 下線
		/// </summary>
		public UISprite spriteLineUnder;
		/// <summary>
		/// 宝石の値段
		/// </summary>
		public UILabel labelPrice;
		/// <summary>
		/// 宝石の個数
		/// </summary>
		public UILabel labelGemCount;
		/// <summary>
		/// ボーナス個数
		/// </summary>
		public UILabel labelBonusGemCount;
		/// <summary>
		/// 合計個数
		/// </summary>
		public UILabel labelTotalGemCount;

		/// <summary>
		/// 決定時イベント
		/// </summary>
		public void OnClickBuy()
		{
			popGemBuy.PaymentGetHistory(paymentItemData.product_id);
		}
	}
}
