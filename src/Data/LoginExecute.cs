/*
 * Login pair. LoginExecuteSend does not derive from BaseSend, so it has no rid. The reply adds
 * user_id and timeout and retry values.
 */
using UnityEngine;
using System;
using Common;

namespace Data
{
	#region レシーブ
	public class LoginExecuteReceive : BaseReceive
	{
		public uint user_id;
		public uint timeout;
		public uint asset_timeout;
		public uint asset_retry;
	}
	#endregion
	#region  リクエストクラス
	[Method(RequestMethod.POST), Uri("login/execute")]
	public class LoginExecuteSend
	{
		public string owner_id;
		public string password;
		public string ua;
		public string device_token;
	}
	#endregion
}
