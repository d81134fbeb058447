/*
 * The player's friends, a page at a time (friend/get_list), newest or oldest first.
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("friend/get_list")]
	public class FriendGetListReceive : BaseReceive
	{
		public UserData[] user_list;
		public uint user_count;
	}

	public class FriendGetListSend : BaseSend
	{
		public uint user_id;
		public uint from;
		public uint count;
		public string sort_key;
		public string sort_direction;
	}
}
