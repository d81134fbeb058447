/*
 * A page of the square's new notes (note_marketplace/get_new_note_list).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("note_marketplace/get_new_note_list")]
	public class NoteMarketplaceGetNewNoteListReceive : BaseReceive
	{
		public NoteData[] note_list;
		public string sort_key;
		public string sort_direction;
		public uint total_note_count;
	}

	public class NoteMarketplaceGetNewNoteListSend : BaseSend
	{
		public uint from;
		public uint count;
		/// <summary>
		/// sort_key and sort_direction are strings that the response echoes back; from and count
		/// select the page.
		/// </summary>
		public string sort_key;
		public string sort_direction;
	}
}
