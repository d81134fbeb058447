/*
 * The avatar shop: items and sets, bought with gems.
 */
namespace Data
{
	#region レスポンスクラス
	/// <summary>
	/// Each listed entry is either a single avatar item or a set, told apart by item_type in
	/// ShopItemData.
	/// </summary>
	[Method(RequestMethod.POST), Uri("shop_avatar/get_list")]
	public class ShopAvatarGetListReceive : BaseReceive
	{
		public ShopItemData[] shop_item_list;
	}

	[Method(RequestMethod.POST), Uri("shop_avatar_purchase/execute")]
	public class ShopAvatarPurchaseExecuteReceive : BaseReceive
	{
		/// <summary>
		/// The wallet as the server holds it after the gems are spent.
		/// </summary>
		public WalletData wallet_data;
	}
	#endregion

	#region  リクエストクラス
	public class ShopAvatarGetListSend : BaseSend
	{
	}

	public class ShopAvatarPurchaseExecuteSend : BaseSend
	{
		/// <summary>
		/// Several shop items can be bought in one request.
		/// </summary>
		public string[] shop_item_id_list;
	}
	#endregion
}
