/*
 * Uses the same paging and sorting as the category call but filters by subcategory_id. The reply
 * also carries a user_id that the request does not send. Both classes carry the POST path
 * attribute.
 */
using MsgPack;
using System;

namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("item_avatar/get_list_by_subcategory")]
	public class ItemAvatarGetListBySubcategoryReceive : BaseReceive
	{
		public UInt32 user_id;
		public String subcategory_id;
		public ItemData[] item_list;
		public UInt32 total_item_count;
		public UInt32 from;
		public UInt32 count;
	}
	#endregion

	#region  リクエストクラス
	[Method(RequestMethod.POST), Uri("item_avatar/get_list_by_subcategory")]
	public class ItemAvatarGetListBySubcategorySend : BaseSend
	{
		public string subcategory_id;
		public UInt32 from;
		public UInt32 count;
		public string sort_key;
		public string sort_direction;
	}
	#endregion
}
