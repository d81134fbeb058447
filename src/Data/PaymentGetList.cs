/*
 * The gem products on sale, and the campaign running over them.
 */
namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("payment/get_list")]
	public class PaymentGetListReceive : BaseReceive
	{
		public PaymentItemData[] payment_item_list;
		/// <summary>
		/// Null when no campaign runs.
		/// </summary>
		public PaymentCampaignData campaign_data;
	}

	/// <summary>
	/// A gem product: its store product id, price in yen and the gems it gives (plus a campaign
	/// bonus).
	/// </summary>
	public class PaymentItemData
	{
		public string payment_item_id;
		public string product_id;
		public string name;
		public string description;
		public uint gem_count;
		public uint price;
		public uint campaign_flag;
		public string campaign_id;
		public uint bonus_gem_count;
		public string campaign_description;
	}

	/// <summary>
	/// A gem campaign, until end_date (Unix seconds).
	/// </summary>
	public class PaymentCampaignData
	{
		public string campaign_id;
		public uint end_date;
	}
	#endregion

	#region  リクエストクラス
	public class PaymentGetListSend : BaseSend
	{
	}
	#endregion
}
