/*
 * One user's notes (note/get_user_timeline).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("note/get_user_timeline")]
	public class NoteGetUserTimelineReceive : BaseReceive
	{
		public TimelineData[] timeline_list;
		public uint timeline_count;
	}

	public class NoteGetUserTimelineSend : BaseSend
	{
		/// <summary>
		/// Unlike note/get_friends_timeline, this request names a user_id, and from and count page
		/// the result.
		/// </summary>
		public uint user_id;
		public uint from;
		public uint count;
	}
}
