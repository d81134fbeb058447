/*
 * Sets the birthday as separate uint birth_month and birth_day values. The reply carries only the
 * base fields.
 */
using UnityEngine;

namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("user/birthday_set_execute")]
	public class UserBirthdaySetExecuteReceive : BaseReceive
	{
	}
	#endregion

	#region リクエストクラス
	public class UserBirthdaySetExecuteSend : BaseSend
	{
		public uint birth_month;
		public uint birth_day;
	}
	#endregion
}
