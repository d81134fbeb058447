/*
 * Fetches one avatar by user_id and avatar_id. The reply echoes both ids and returns avatar_data.
 */
using MsgPack;
using System;

namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("avatar/get")]
	public class AvatarGetReceive : BaseReceive
	{
		public UInt32 user_id;
		public UInt32 avatar_id;
		public AvatarData avatar_data;
	}
	#endregion

	#region  リクエストクラス
	public class AvatarGetSend : BaseSend
	{
		public UInt32 user_id;
		public UInt32 avatar_id;
	}
	#endregion
}
