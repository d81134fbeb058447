using System;
using Common;
using Common.Purchase;
using UnityEngine;

namespace Gem
{
	/// <summary>
	/// The older gem shop: a row (GemItem) per product of the store, a buy through the same dealings
	/// as the gem shop (PurchaseBehaviour), then the owner's wallet again.
	/// </summary>
	public class PopGemBuy : ViewBase
	{
		private const string _PREFAB_PATH = "Prefabs/Gem/PopGemBuy";
		private const string _PREFAB_PATH_ITEM = "Prefabs/Gem/GemItem";

		public Action Closed;

		private GemBar m_owner;
		private PurchaseBehaviour m_logic;

		public static PopGemBuy Show(MonoBehaviour owner, Transform parent, int depth, int z)
		{
			var obj = GameObjectEx.LoadAndCreateObject(_PREFAB_PATH, parent != null ? parent.gameObject : null);
			obj.transform.SetLocalPositionZ(z);
			var pop = obj.GetOrAddComponent<PopGemBuy>();
			pop.GetComponent<UIPanel>().depth = depth;
			pop.m_owner = owner as GemBar;
			pop.SetButtonMsg("BtnClose", pop.Dispose);
			pop.m_logic = obj.AddComponent<PurchaseBehaviour>();
			pop.m_logic.Init(pop.GetComponent<UIPanel>(), pop.Dispose);
			pop.StartCoroutine(pop._CreateList());
			return pop;
		}

		System.Collections.IEnumerator _CreateList()
		{
			while (!m_logic.IsReady) yield return null;
			var grid = GetScript<UIGrid>("Grid");
			foreach (var data in m_logic.StoreItemList)
			{
				var item = GameObjectEx.LoadAndCreateObject(_PREFAB_PATH_ITEM, grid.gameObject).GetOrAddComponent<GemItem>();
				item.popGemBuy = this;
				item.paymentItemData = data.PaymentItem;
				item.labelPrice.text = data.PriceText;
				item.labelGemCount.text = data.GemCount.ToString("N0");
				item.labelBonusGemCount.text = data.BonusGemCount.ToString("N0");
				item.labelTotalGemCount.text = data.TotalGemCount.ToString("N0");
			}
			grid.Reposition();
		}

		/// <summary>
		/// A row was tapped: checks this month's payments against the cap, then buys.
		/// </summary>
		public void PaymentGetHistory(string productId)
		{
			IsEnableButton = false;
			m_logic.BuyExec(productId, bSuccess =>
			{
				IsEnableButton = true;
				if (bSuccess && m_owner != null) m_owner.ShopGetWallet();
			});
		}

		public override void Dispose()
		{
			if (Closed != null) Closed();
			base.Dispose();
		}
	}
}
