/*
 * Edits a comment (note_comment_update/execute).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("note_comment_update/execute")]
	public class NoteCommentUpdateExecuteReceive : BaseReceive
	{
	}

	public class NoteCommentUpdateExecuteSend : BaseSend
	{
		public uint note_type;
		public uint note_id;
		public uint comment_id;
		/// <summary>
		/// The edits are sent as an UpdateList, the shape that note_update and
		/// note_user_option_update also send.
		/// </summary>
		public UpdateList update_list;
	}
}
