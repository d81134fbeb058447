/*
 * The player's note settings (note/get_user_option).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("note/get_user_option")]
	public class NoteGetUserOptionReceive : BaseReceive
	{
		public NoteOptionData note_option_data;
	}

	/// <summary>
	/// Takes no fields; note_user_option_update changes these settings through an UpdateList.
	/// </summary>
	public class NoteGetUserOptionSend : BaseSend
	{
	}
}
