/*
 * Fetches the gacha themes on sale; the request carries no fields beyond BaseSend.
 */
namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("shop_gacha/get_theme_list")]
	public class ShopGachaGetThemeListReceive : BaseReceive
	{
		public ShopGachaThemeData[] shop_gacha_theme_list;
	}
	#endregion

	#region  リクエストクラス
	public class ShopGachaGetThemeListSend : BaseSend
	{
	}
	#endregion
}
