/*
 * The request sends item_id_list as strings, and the reply returns the matching item_list of
 * ItemData.
 */
using UnityEngine;

namespace Data
{
	#region レスポンスクラス
	public class ItemAvatarGetMasterListReceive : BaseReceive
	{
		public ItemData[] item_list;
	}
	#endregion

	#region  リクエストクラス
	public class ItemAvatarGetMasterListSend : BaseSend
	{
		public string[] item_id_list;

	}
	#endregion
}
