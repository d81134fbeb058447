/*
 * Fetches one gacha theme by the id sent, with its tabs and the player's gacha ticket wallet, in
 * one reply.
 */
namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("shop_gacha/get_category_list")]
	public class ShopGachaGetCategoryListReceive : BaseReceive
	{
		public ShopGachaThemeData shop_gacha_theme_data;
		public ShopGachaCategoryData[] shop_gacha_category_list;
		public GachaTicketWalletData gacha_ticket_wallet_data;
	}
	#endregion

	#region  リクエストクラス
	public class ShopGachaGetCategoryListSend : BaseSend
	{
		/// <summary>
		/// The theme to open, as listed by shop_gacha/get_theme_list.
		/// </summary>
		public string gacha_theme_id;
	}
	#endregion
}
