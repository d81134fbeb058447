/*
 * The counts on the friend list's tabs (friend/get_summary).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("friend/get_summary")]
	public class FriendGetSummaryReceive : BaseReceive
	{
		public uint friend_count;
		public uint friend_max;
		public uint received_request_count;
		public uint sent_request_count;
	}

	public class FriendGetSummarySend : BaseSend
	{
	}
}
