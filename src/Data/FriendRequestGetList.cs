/*
 * The friend requests the player sent (friend_request/get_sent_list) and received
 * (friend_request/get_received_list).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("friend_request/get_sent_list")]
	public class FriendRequestGetSentListReceive : BaseReceive
	{
		public FriendRequestData[] request_list;
	}

	[Method(RequestMethod.POST), Uri("friend_request/get_received_list")]
	public class FriendRequestGetReceivedListReceive : BaseReceive
	{
		/// <summary>
		/// The same FriendRequestData element type as the sent list.
		/// </summary>
		public FriendRequestData[] request_list;
	}

	/// <summary>
	/// One field-less request class serves both the sent list and the received list; only the Uri
	/// on the Receive classes tells the two calls apart.
	/// </summary>
	public class FriendRequestGetListSend : BaseSend
	{
	}
}
