/*
 * Posts a note (note_add/execute); the fields come with the Note screens.
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("note_add/execute")]
	public class NoteAddExecuteReceive : BaseReceive
	{
	}
}
