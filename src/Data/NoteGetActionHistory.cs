/*
 * The notifications of the player's notes (note/get_action_history).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("note/get_action_history")]
	public class NoteGetActionHistoryReceive : BaseReceive
	{
		public HistoryData[] history_list;
		public uint history_count;
	}

	public class NoteGetActionHistorySend : BaseSend
	{
		public uint from;
		public uint count;
	}
}
