/*
 * Sends a friend request with a message (friend_request_add/execute).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("friend_request_add/execute")]
	public class FriendRequestAddExecuteReceive : BaseReceive
	{
	}

	public class FriendRequestAddExecuteSend : BaseSend
	{
		public uint user_id;
		public string request_comment;
	}
}
