/*
 * The note square's top (note_marketplace/get_summary): the events, the new-note strips and the category tiles.
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("note_marketplace/get_summary")]
	public class NoteMarketplaceGetSummaryReceive : BaseReceive
	{
		public NoteEventData note_event_data;
		public NoteDailyEventData note_daily_event_data;
		public NoteData[] new_note_list;
		public NoteData[] new_daily_event_note_list;
		public NoteData[] new_avatar_note_list;
		public NoteData[] new_room_note_list;
		public NoteData[] new_first_introduction_note_list;
		public NoteData[] new_friend_seeking_note_list;
		public NoteCategoryData[] note_category_list;
	}

	public class NoteMarketplaceGetSummarySend : BaseSend
	{
	}
}
