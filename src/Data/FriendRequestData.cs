namespace Data
{
	/// <summary>
	/// A friend request as the sent and received lists give it: the other user, the message and when.
	/// </summary>
	public class FriendRequestData
	{
		public UserData user_data;
		public string request_comment;
		public uint created;
		public uint new_flag;
	}
}
