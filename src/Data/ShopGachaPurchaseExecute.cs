/*
 * Buys one gem draw by its shop_gacha_id; the reply returns the wallet after payment and the items
 * won.
 */
namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("shop_gacha_purchase/execute")]
	public class ShopGachaPurchaseExecuteReceive : BaseReceive
	{
		public WalletData wallet_data;
		public WinItemData[] win_item_list;
	}
	#endregion

	#region  リクエストクラス
	public class ShopGachaPurchaseExecuteSend : BaseSend
	{
		public string shop_gacha_id;
	}
	#endregion
}
