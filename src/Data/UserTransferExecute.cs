/*
 * Sends transfer_code and transfer_password and gets back owner_id and password. Neither class
 * derives from the base classes, so the reply declares result itself.
 */
using UnityEngine;

namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("user_transfer/execute")]
	public class UserTransferExecuteReceive
	{
		public string owner_id;
		public string password;

		public uint result;
		public string message;
		public string rid;
	}
	#endregion

	#region リクエストクラス
	[Method(RequestMethod.POST), Uri("user_transfer/execute")]
	public class UserTransferExecuteSend
	{
		public string transfer_code;
		public string transfer_password;
	}
	#endregion
}
