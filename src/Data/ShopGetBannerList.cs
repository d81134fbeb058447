/*
 * The banners turning on the shop portal, each leading to a scene.
 */
namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("shop/get_banner_list")]
	public class ShopGetBannerListReceive : BaseReceive
	{
		public BannerData[] rotate_banner_list;
	}

	/// <summary>
	/// A banner image (under image/banner/) and the scene it leads to.
	/// </summary>
	public class BannerData
	{
		public string filename;
		public string link;
	}
	#endregion

	#region  リクエストクラス
	public class ShopGetBannerListSend : BaseSend
	{
	}
	#endregion
}
