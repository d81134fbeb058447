/*
 * Posts a note (note_add/execute): a normal note, a greeting on another user's board (note_type 4,
 * user_id the board's owner) or a post with content from another scene (omikuji, diet memo, steps).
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
		public string diet_memo_id;
		public string pedometer_date_id;
	}
}
