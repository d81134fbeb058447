/*
 * Uses the same paging and sorting as ItemAvatarGetList, filtered by a string category_id that the
 * reply echoes. Only the reply carries the POST path attribute.
 */
using MsgPack;
using System;

namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("item_avatar/get_list_by_category")]
	public class ItemAvatarGetListByCategoryReceive : BaseReceive
	{
		public String category_id;
		public ItemData[] item_list;
		public UInt32 total_item_count;
		public UInt32 from;
		public UInt32 count;
	}
	#endregion

	#region  リクエストクラス
	public class ItemAvatarGetListByCategorySend : BaseSend
	{
		public string category_id;
		public UInt32 from;
		public UInt32 count;
		public string sort_key;
		public string sort_direction;
	}
	#endregion
}
