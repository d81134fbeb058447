/*
 * Uploads a note's picture (note_image_upload/execute, a form without a Send class); the fields come with the Note screens.
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("note_image_upload/execute")]
	public class NoteImageUploadExecuteReceive : BaseReceive
	{
	}
}
