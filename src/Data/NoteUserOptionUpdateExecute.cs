/*
 * Changes the note settings (note_user_option_update/execute).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("note_user_option_update/execute")]
	public class NoteUserOptionUpdateExecuteReceive : BaseReceive
	{
	}

	public class NoteUserOptionUpdateExecuteSend : BaseSend
	{
		/// <summary>
		/// Only an UpdateList is sent; the current values come from note/get_user_option as
		/// NoteOptionData.
		/// </summary>
		public UpdateList update_list;
	}
}
