/*
 * The timeline of the player's and friends' notes (note/get_all_timeline).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("note/get_all_timeline")]
	public class NoteGetAllTimelineReceive : BaseReceive
	{
		public TimelineData[] timeline_list;
		public uint timeline_count;
	}

	public class NoteGetAllTimelineSend : BaseSend
	{
		public uint from;
		public uint count;
	}
}
