/*
 * Notices: the list, the ones the home screen pops up, and one notice (reading it counts as read).
 */
namespace Data
{
	/// <summary>
	/// A notice. info_id has 7 characters ("1xxxxxx" is one that has ended); category_id is "0001"
	/// (notices) or "0002" (maintenance); type 1 is text, 2 an image whose file name is description.
	/// </summary>
	public class InfoData
	{
		public string info_id;
		public string category_id;
		public string category_name;
		public string title;
		public string description;
		public string link;
		public string link_text;
		public uint type;
		public uint refusable_flag;
		public uint start_date;
		public uint end_date;
	}

	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("info/get_list")]
	public class InfoGetListReceive : BaseReceive
	{
		public InfoData[] info_list;
	}

	[Method(RequestMethod.POST), Uri("info/get_popup_list")]
	public class InfoGetPopupListReceive : BaseReceive
	{
		public InfoData[] info_list;
	}

	[Method(RequestMethod.POST), Uri("info/get")]
	public class InfoGetReceive : BaseReceive
	{
		public InfoData info_data;
	}
	#endregion

	#region  リクエストクラス
	public class InfoGetListSend : BaseSend
	{
	}

	public class InfoGetPopupListSend : BaseSend
	{
	}

	public class InfoGetSend : BaseSend
	{
		public string info_id;
	}
	#endregion
}
