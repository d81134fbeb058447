/*
 * Deletes a note (note_delete/execute).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("note_delete/execute")]
	public class NoteDeleteExecuteReceive : BaseReceive
	{
	}

	public class NoteDeleteExecuteSend : BaseSend
	{
		public uint note_type;
		/// <summary>
		/// A note is named by note_type and note_id together, as in note/get.
		/// </summary>
		public uint note_id;
	}
}
