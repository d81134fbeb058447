/*
 * Posting a note: a plain note, or one carrying an omikuji result, a diet memo or a day's steps.
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("note_add/execute")]
	public class NoteAddExecuteReceive : BaseReceive
	{
		public uint note_id;
		public CoinGainData coin_gain_data;
		public uint gem_reward_quest_clear_flag;
	}

	public class NoteAddExecuteSend : BaseSend
	{
		public uint user_id;
		public uint note_type;
		public uint post_id;
		public uint category_id;
		public string note_description;
		public uint access_type;
		public uint comment_flag;
		public string omikuji_date_id;
		public uint diet_memo_id;
		public string pedometer_date_id;
	}

	/// <summary>
	/// The answer to an image sent for a note (the form posts it; there is no send class).
	/// </summary>
	[Method(RequestMethod.POST), Uri("note_image_upload/execute")]
	public class NoteImageUploadExecuteReceive : BaseReceive
	{
		public CoinGainData coin_gain_data;
		public uint gem_reward_quest_clear_flag;
	}
}
