/*
 * Edits a note (note_update/execute).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("note_update/execute")]
	public class NoteUpdateExecuteReceive : BaseReceive
	{
	}

	public class NoteUpdateExecuteSend : BaseSend
	{
		public uint note_type;
		public uint note_id;
		/// <summary>
		/// The changes are sent as an UpdateList, as for comments and settings; note_type and
		/// note_id pick the note.
		/// </summary>
		public UpdateList update_list;
	}
}
