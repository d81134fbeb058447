/*
 * Request with only rid. The reply returns user_list along with the uint flags initial_use_flag
 * and prefer_close_start_flag.
 */
using MsgPack;
using System;

namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("user/get_random_visit")]
	public class UserGetRandomVisitReceive : BaseReceive
	{
		public UInt32 initial_use_flag;
		public UInt32 prefer_close_start_flag;
		public UserData[] user_list;
	}
	#endregion

	#region  リクエストクラス
	public class UserGetRandomVisitSend : BaseSend
	{
	}
	#endregion
}
