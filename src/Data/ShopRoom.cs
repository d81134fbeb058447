/*
 * The coin shop: interiors by series, bought with coins.
 */
namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("shop_room/get_list")]
	public class ShopRoomGetListReceive : BaseReceive
	{
		public ShopSeriesData[] shop_series_list;
		public WalletData wallet_data;
	}

	/// <summary>
	/// The purchase reply declares no fields, so no wallet comes back with it.
	/// </summary>
	[Method(RequestMethod.POST), Uri("shop_room_purchase/execute")]
	public class ShopRoomPurchaseExecuteReceive : BaseReceive
	{
	}
	#endregion

	#region  リクエストクラス
	public class ShopRoomGetListSend : BaseSend
	{
	}

	public class ShopRoomPurchaseExecuteSend : BaseSend
	{
		/// <summary>
		/// Only one interior is bought per request, unlike the avatar shop's id list.
		/// </summary>
		public string shop_item_id;
	}
	#endregion
}
