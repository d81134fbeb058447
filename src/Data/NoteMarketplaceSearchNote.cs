/*
 * A page of the square's notes holding a keyword (note_marketplace/search_note).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("note_marketplace/search_note")]
	public class NoteMarketplaceSearchNoteReceive : BaseReceive
	{
		public NoteData[] note_list;
		public uint total_note_count;
	}

	public class NoteMarketplaceSearchNoteSend : BaseSend
	{
		public string keyword;
		public uint from;
		public uint count;
	}
}
