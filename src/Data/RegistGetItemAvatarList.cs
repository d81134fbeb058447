/*
 * Registration-time item list. The request sends owner_id and form_key, and the reply returns
 * set_item_list and face_item_list.
 */
using UnityEngine;

namespace Data
{
	#region レシーブ
	public class RegistGetItemAvatarListReceive : BaseReceive
	{
		public SetItemData[] set_item_list; 	//アイテム情報
		public ItemData[] face_item_list;       //アイテム情報
	}
	#endregion
	#region  リクエストクラス
	[Method(RequestMethod.POST), Uri("regist/get_item_avatar_list")]
	public class RegistGetItemAvatarListSend : BaseSend
	{
		public string owner_id;
		public string form_key;
	}
	#endregion
}
