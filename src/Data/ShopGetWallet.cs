/*
 * The player's wallet: gems, coins and gacha tickets.
 */
namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("shop/get_wallet")]
	public class ShopGetWalletReceive : BaseReceive
	{
		public WalletData wallet_data;
		public GachaTicketWalletData gacha_ticket_wallet_data;
	}
	#endregion

	#region  リクエストクラス
	public class ShopGetWalletSend : BaseSend
	{
	}
	#endregion
}
