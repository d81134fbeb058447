namespace Data
{
	/// <summary>
	/// The player's note settings: push notices and who may post greetings and comments.
	/// </summary>
	public class NoteOptionData
	{
		public uint pn_note_comment_flag;
		public uint pn_note_agree_flag;
		public uint pn_note_short_note_comment_flag;
		public uint pn_note_short_note_reply_flag;
		public uint pn_note_birthday_flag;
		public uint allow_note_post_flag;
		public uint allow_comment_post_flag;
		public uint pn_note_crop_share_flag;
		public uint pn_note_themetalk_flag;
	}
}
