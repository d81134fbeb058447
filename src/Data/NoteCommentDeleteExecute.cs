/*
 * Deletes a comment (note_comment_delete/execute).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("note_comment_delete/execute")]
	public class NoteCommentDeleteExecuteReceive : BaseReceive
	{
	}

	public class NoteCommentDeleteExecuteSend : BaseSend
	{
		public uint note_type;
		public uint note_id;
		/// <summary>
		/// comment_id selects the comment, and note_type with note_id locate the note it belongs
		/// to.
		/// </summary>
		public uint comment_id;
	}
}
