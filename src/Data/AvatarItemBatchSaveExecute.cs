/*
 * Saves several avatars in one request as an AvatarData array. The reply carries only the base
 * fields.
 */
using UnityEngine;
using System;

namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("avatar/item_batch_save_execute")]
	public class AvatarItemBatchSaveExecuteReceive : BaseReceive
	{
	}
	#endregion

	#region  リクエストクラス
	[Method(RequestMethod.POST), Uri("avatar/item_batch_save_execute")]
	public class AvatarItemBatchSaveExecuteSend : BaseSend
	{
		public AvatarData[] avatar_list;
	}
	#endregion
}
