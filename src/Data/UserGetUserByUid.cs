/*
 * Fetches one user's UserData by the string uid instead of the numeric user_id. The reply echoes
 * uid.
 */
using UnityEngine;
using System;

namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("user/get_user_by_uid")]
	public class UserGetUserByUidReceive : BaseReceive
	{
		public String uid;
		public UserData user_data;
	}
	#endregion

	#region  リクエストクラス
	public class UserGetUserByUidSend : BaseSend
	{
		public String uid;
	}
	#endregion
}
