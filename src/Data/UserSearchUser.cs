/*
 * Keyword user search with paging. The request sends keyword, from and count, and the reply echoes
 * them and adds user_list and total_count.
 */
using MsgPack;
using System;

namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("user/search_user")]
	public class UserSearchUserReceive : BaseReceive
	{
		public String keyword;
		public UserData[] user_list;
		public UInt32 total_count;
		public UInt32 from;
		public UInt32 count;
	}
	#endregion

	#region  リクエストクラス
	public class UserSearchUserSend : BaseSend
	{
		public String keyword;
		public UInt32 from;
		public UInt32 count;
	}
	#endregion
}
