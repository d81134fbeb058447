/*
 * The friend list's one-user actions: accept, reject or cancel a request
 * (friend_request_accept/reject/cancel/execute), mark a favourite (friend_favorite_update/execute),
 * keep a memo (friend_note_update/execute); and ending several friendships at once
 * (friend_batch_cancel/execute).
 */
namespace Data
{
	/// <summary>
	/// None of the five single-user responses here adds a field to BaseReceive.
	/// </summary>
	[Method(RequestMethod.POST), Uri("friend_request_accept/execute")]
	public class FriendRequestAcceptExecuteReceive : BaseReceive
	{
	}

	[Method(RequestMethod.POST), Uri("friend_request_reject/execute")]
	public class FriendRequestRejectExecuteReceive : BaseReceive
	{
	}

	[Method(RequestMethod.POST), Uri("friend_request_cancel/execute")]
	public class FriendRequestCancelExecuteReceive : BaseReceive
	{
	}

	[Method(RequestMethod.POST), Uri("friend_favorite_update/execute")]
	public class FriendFavoriteUpdateExecuteReceive : BaseReceive
	{
	}

	[Method(RequestMethod.POST), Uri("friend_note_update/execute")]
	public class FriendNoteUpdateExecuteReceive : BaseReceive
	{
	}

	/// <summary>
	/// The one request here that carries only user_id; it serves the accept, reject and cancel
	/// calls, none of which has its own Send class.
	/// </summary>
	public class FriendUserExecuteSend : BaseSend
	{
		public uint user_id;
	}

	public class FriendFavoriteUpdateExecuteSend : BaseSend
	{
		public uint user_id;
		/// <summary>
		/// The favourite state to set for user_id, sent as a uint flag.
		/// </summary>
		public uint favorite_flag;
	}

	public class FriendNoteUpdateExecuteSend : BaseSend
	{
		public uint user_id;
		/// <summary>
		/// The memo text kept about user_id.
		/// </summary>
		public string note;
	}

	[Method(RequestMethod.POST), Uri("friend_batch_cancel/execute")]
	public class FriendBatchCancelExecuteReceive : BaseReceive
	{
	}

	public class FriendBatchCancelExecuteSend : BaseSend
	{
		/// <summary>
		/// Several user ids in one call, where FriendUserExecuteSend carries a single user_id.
		/// </summary>
		public uint[] user_id_list;
	}
}
