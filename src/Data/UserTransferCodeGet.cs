/*
 * Returns transfer_code and created. The request has only the base rid.
 */
using UnityEngine;

namespace Data
{
	#region レスポンスクラス
	public class UserTransferCodeGetReceive : BaseReceive
	{
		public string transfer_code;
		public uint created;
	}
	#endregion

	#region リクエストクラス

	public class UserTransferCodeGetSend : BaseSend
	{
	}
	#endregion
}
