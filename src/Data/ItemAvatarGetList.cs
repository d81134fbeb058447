/*
 * Pages through avatar items with from, count, sort_key and sort_direction. The reply returns
 * item_list, total_item_count and the echoed paging values.
 */
using MsgPack;
using System;

namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("item_avatar/get_list")]
	public class ItemAvatarGetListReceive : BaseReceive
	{
		public ItemData[] item_list;
		public UInt32 total_item_count;
		public UInt32 from;
		public UInt32 count;
	}
	#endregion

	#region  リクエストクラス
	[Method(RequestMethod.POST), Uri("item_avatar/get_list")]
	public class ItemAvatarGetListSend : BaseSend
	{
		public UInt32 from;
		public UInt32 count;
		public string sort_key;
		public string sort_direction;
	}
	#endregion
}
