/*
 * Saves one avatar's items as a string id list with color and position data. These are the same
 * three fields the registration request sends.
 */
using UnityEngine;

namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("avatar/item_save_execute")]
	public class AvatarItemSaveExecuteReceive : BaseReceive
	{
	}
	#endregion

	#region  リクエストクラス
	[Method(RequestMethod.POST), Uri("avatar/item_save_execute")]
	public class AvatarItemSaveExecuteSend : BaseSend
	{
		public uint avatar_id;
		public string[] item_id_list;
		public ColorData color_data;
		public PositionData position_data;
	}
	#endregion
}
