using System.Collections.Generic;
using UnityEngine;

namespace Common.Purchase
{
	public class StoreItemData
	{
		public StoreItemData (Data.PaymentItemData data)
		{
			m_data = data;
			PriceText = "¥" + m_data.price.ToString ("N0");
		}
		public string ItemID{get{return m_data == null ? null : m_data.payment_item_id;}}
		public string ProductID{get{return m_data == null ? null : m_data.product_id;}}
		public string ItemName{get{return m_data == null ? null : m_data.name;}}
		public string Description{get{return m_data == null ? null : m_data.description;}}
		public int GemCount{get{return (int)(m_data == null ? null as uint? : m_data.gem_count);}}
		public string PriceText{get;private set;}
		public bool IsCampaign{get{return m_data != null ? m_data.campaign_flag == 1 : false;}}
		public string CampaignID{get{return m_data == null ? null : m_data.campaign_id;}}
		public int BonusGemCount{get{return (int)(m_data == null ? null as uint? : m_data.bonus_gem_count);}}
		public int TotalGemCount {get{return (m_data != null ? GemCount + BonusGemCount : 0);}}
		public string CampaignDescription{get{return m_data == null ? null : m_data.campaign_description;}}
		public Data.PaymentItemData PaymentItem{get{return m_data;}}
		public void Merge(string priceText)
		{
			this.PriceText = priceText;
		}
		
		Data.PaymentItemData m_data;
	}

	public static class StoreItemListEx
	{
		public static List<StoreItemData> Merge(this List<StoreItemData> list, string productId, string priceText)
		{
			var target = list.Find(i => i.ProductID == productId);

			if(target == null)
			{
				Debug.LogError("[StoreItemListEx] Error!! : リストのMergeに失敗.指定プロダクトIDの商品が見つかりませんでした。");
				return list;
			}
				
			target.Merge(priceText);
			
			return list;
		}
	}
}
