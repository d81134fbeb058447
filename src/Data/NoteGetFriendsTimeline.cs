/*
 * The friends' notes (note/get_friends_timeline).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("note/get_friends_timeline")]
	public class NoteGetFriendsTimelineReceive : BaseReceive
	{
		public TimelineData[] timeline_list;
		public uint timeline_count;
	}

	public class NoteGetFriendsTimelineSend : BaseSend
	{
		/// <summary>
		/// from and count select a page, the same paging as note/get_all_timeline and
		/// note/get_user_timeline.
		/// </summary>
		public uint from;
		public uint count;
	}
}
