/*
 * Friends whose birthday note is new (note/get_new_birthday_friend_list).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("note/get_new_birthday_friend_list")]
	public class NoteGetNewBirthdayFriendListReceive : BaseReceive
	{
		public FriendData[] new_birthday_friend_list;
	}

	public class NoteGetNewBirthdayFriendListSend : BaseSend
	{
	}
}
