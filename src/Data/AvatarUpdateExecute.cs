/*
 * Updates one avatar by avatar_id with an UpdateList, the same type UserProfileUpdateExecuteSend
 * sends.
 */
using MsgPack;
using System;

namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("avatar/update_execute")]
	public class AvatarUpdateExecuteReceive : BaseReceive
	{
	}
	#endregion

	#region  リクエストクラス
	[Method(RequestMethod.POST), Uri("avatar/update_execute")]
	public class AvatarUpdateExecuteSend : BaseSend
	{
		public UInt32 avatar_id;
		public UpdateList update_list;
	}
	#endregion
}
