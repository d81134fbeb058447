/*
 * A page of one category's notes on the square (note_marketplace/get_new_note_list_by_category).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("note_marketplace/get_new_note_list_by_category")]
	public class NoteMarketplaceGetNewNoteListByCategoryReceive : BaseReceive
	{
		/// <summary>
		/// The response has the same four fields as the uncategorized new-note list.
		/// </summary>
		public NoteData[] note_list;
		public string sort_key;
		public string sort_direction;
		public uint total_note_count;
	}

	public class NoteMarketplaceGetNewNoteListByCategorySend : BaseSend
	{
		/// <summary>
		/// category_id is a uint, matching NoteCategoryData.category_id from the square's tiles;
		/// the other fields equal those of NoteMarketplaceGetNewNoteListSend.
		/// </summary>
		public uint category_id;
		public uint from;
		public uint count;
		public string sort_key;
		public string sort_direction;
	}
}
