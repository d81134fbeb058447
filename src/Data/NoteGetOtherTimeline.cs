/*
 * The greetings on one user's board (note/get_other_timeline).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("note/get_other_timeline")]
	public class NoteGetOtherTimelineReceive : BaseReceive
	{
		public TimelineData[] timeline_list;
		public uint timeline_count;
	}

	public class NoteGetOtherTimelineSend : BaseSend
	{
		/// <summary>
		/// user_id names whose board is read, and from and count page it like the other timelines.
		/// </summary>
		public uint user_id;
		public uint from;
		public uint count;
	}
}
