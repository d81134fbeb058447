/*
 * Searches the player's friends by nickname (friend/search_user).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("friend/search_user")]
	public class FriendSearchUserReceive : BaseReceive
	{
		public UserData[] user_list;
		public uint user_count;
	}

	public class FriendSearchUserSend : BaseSend
	{
		public uint user_id;
		public string keyword;
		/// <summary>
		/// from and count select the page of matches, in the same way as in FriendGetListSend.
		/// </summary>
		public uint from;
		public uint count;
	}
}
