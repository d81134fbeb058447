using System;
using System.Collections.Generic;
using System.Linq;
using Billing;
using Data;
using UnityEngine;

namespace Common.Purchase
{
	/// <summary>
	/// The gem shop's dealings: the products from payment/get_list as the store sells them, and a
	/// purchase: the monthly cap of the player's age (payment/get_history), the store's payment,
	/// then its receipt to the server, which adds the gems.
	/// </summary>
	public class PurchaseBehaviour : RequestBehaviour
	{
		private const string _DEFAULT_CAMPAIGN_ID = "000000";

		private UIPanel m_rootPanel;
		private Action m_onDispose;
		private PaymentGetListReceive m_receive;

		public bool IsReady { get; private set; }

		public List<StoreItemData> StoreItemList { get; private set; }

		public string CampaignStrID
		{
			get { return IsCampaign ? m_receive.campaign_data.campaign_id : _DEFAULT_CAMPAIGN_ID; }
		}

		public bool IsCampaign
		{
			get { return m_receive != null && m_receive.campaign_data != null; }
		}

		public DateTime EndDateCampaign
		{
			get { return IsCampaign ? m_receive.campaign_data.end_date.UnixToDateTime() : DateTime.MinValue; }
		}

		/// <summary>
		/// Fetches the products; onDispose closes the shop when they can't be had.
		/// </summary>
		public void Init(UIPanel rootPanel, Action onDispose)
		{
			m_rootPanel = rootPanel;
			m_onDispose = onDispose;
			StoreItemList = new List<StoreItemData>();

			var client = new WWWClient(this, StaticManager.URL_PAYMENT_GET_LIST, false);
			client.AddData("crypt", WWWEncryption.EncryptWWW(new PaymentGetListSend()));
			client.OnDone = www =>
			{
				var receive = WWWEncryption.DecryptWWW<PaymentGetListReceive>(www.text);
				if (receive.result != StaticManager.WWW_STATUS_SUCCESS)
				{
					_ShowError(receive.message);
					return;
				}
				m_receive = receive;
				var items = receive.payment_item_list ?? new PaymentItemData[0];
				StoreBilling.QueryProducts(items.Select(i => i.product_id), sold =>
				{
					StoreItemList = items.Where(i => sold.Contains(i.product_id)).Select(i => new StoreItemData(i)).ToList();
					IsReady = true;
				});
			};
			client.OnFail = www => _ShowError("通信エラーが発生しました。");
			client.Request();
		}

		/// <summary>
		/// Buys one product; onDone(true) once the server has added its gems.
		/// </summary>
		public void BuyExec(string productId, Action<bool> onDone)
		{
			var item = StoreItemList.Find(i => i.ProductID == productId);
			_CommonSend<PaymentGetHistoryReceive>(new PaymentGetHistorySend(), StaticManager.URL_PAYMENT_GET_HISTORY, history =>
			{
				int limit = _MonthlyLimit();
				if (limit > 0 && history.month_total_price + _Price(item) > limit)
				{
					Popup.Show("今月の購入上限（" + limit.ToString("N0") + "円）を超えるため\n購入できません。", PopupType.OK, _Depth());
					onDone(false);
					return;
				}
				StoreBilling.Purchase(productId, receipt =>
				{
					if (receipt == null)
					{
						Popup.Show("購入できませんでした。", PopupType.OK, _Depth());
						onDone(false);
						return;
					}
					var send = new PaymentReceiptSubmitExecuteSend { product_id = productId, receipt = receipt };
					_CommonSend<PaymentReceiptSubmitExecuteReceive>(send, StaticManager.URL_PAYMENT_RECEIPT_SUBMIT_EXECUTE, receive => onDone(true));
				});
			});
		}

		/// <summary>
		/// The monthly cap in yen by the age the stored birth month gives (0: none). The age counts
		/// from the month after the birthday's month.
		/// </summary>
		private static int _MonthlyLimit()
		{
			DateTime now = GameTime.SharedInstance.Now;
			int months = now.Year * 12 + now.Month - (PlayerPrefs.GetInt("GEM_BIRTH_YEAR") * 12 + PlayerPrefs.GetInt("GEM_BIRTH_MONTH")) - 1;
			int age = months / 12;
			return age < 16 ? 5000 : age < 20 ? 30000 : 0;
		}

		private uint _Price(StoreItemData item)
		{
			var data = m_receive.payment_item_list.FirstOrDefault(i => item != null && i.product_id == item.ProductID);
			return data != null ? data.price : 0;
		}

		private int _Depth()
		{
			return m_rootPanel != null ? m_rootPanel.depth + 20 : 100;
		}

		private void _ShowError(string message)
		{
			var popup = Popup.Show(message, PopupType.OK, _Depth());
			popup.OnClickOk += () => { if (m_onDispose != null) m_onDispose(); };
		}
	}
}
