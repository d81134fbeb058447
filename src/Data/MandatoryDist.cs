/*
 * Mandatory distributions: the apologies (with a present) the player has not seen yet.
 */
namespace Data
{
	/// <summary>
	/// One apology: its title image (filename, empty for the default) and its present.
	/// </summary>
	public class MandatoryDistData
	{
		public string mandatory_dist_id;
		public string filename;
		public string description;
		public ItemData item_list;
	}

	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("mandatory_dist/get_list")]
	public class MandatoryDistGetListReceive : BaseReceive
	{
		public MandatoryDistData[] mandatory_dist_list;
	}
	#endregion

	#region  リクエストクラス
	public class MandatoryDistGetListSend : BaseSend
	{
	}
	#endregion
}
