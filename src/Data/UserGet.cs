/*
 * Fetches one user's UserData by numeric user_id. The reply echoes user_id.
 */
using MsgPack;
using System;

namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("user/get")]
	public class UserGetReceive : BaseReceive
	{
		public UInt32 user_id;
		public UserData user_data;
	}
	#endregion

	#region  リクエストクラス
	public class UserGetSend : BaseSend
	{
		public UInt32 user_id;
	}
	#endregion
}
