/*
 * Account transfer setup. The request sends transfer_password, and the reply returns
 * transfer_code, transfer_password and created. Both classes carry the same POST path.
 */
using UnityEngine;

namespace Data
{
	#region レスポンスクラス

	[Method(RequestMethod.POST), Uri("user_transfer/prepare_execute")]
	public class UserTransferPrepareExecuteReceive : BaseReceive
	{
		public string transfer_code;
		public string transfer_password;
		public uint created;
	}
	#endregion

	#region リクエストクラス
	[Method(RequestMethod.POST), Uri("user_transfer/prepare_execute")]
	public class UserTransferPrepareExecuteSend : BaseSend
	{
		public string transfer_password;
	}

	#endregion
}
