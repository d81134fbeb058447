/*
 * Pages through received presents. The request sends from and count, and the reply returns
 * received_list, login_stamp_data, total_count and the echoed paging values.
 */
using MsgPack;
using System;

namespace Data
{

	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("present/get_received_list")]
	public class PresentGetReceivedListReceive : BaseReceive
	{
		public ItemData[] received_list;
		public LoginStampData login_stamp_data;
		public UInt32 total_count;
		public UInt32 from;
		public UInt32 count;
	}
	#endregion

	#region  リクエストクラス
	public class PresentGetReceivedListSend : BaseSend
	{
		public UInt32 from;
		public UInt32 count;
	}
	#endregion
}
