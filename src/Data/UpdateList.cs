namespace Data
{
	/// <summary>
	/// The update_list of the generic *_update/execute requests; the areas that send one add the fields they set.
	/// </summary>
	public class UpdateList
	{
		public uint category_id;
		public string note_description;
		public uint access_type;
		public uint comment_flag;
		public string note_comment;
		public uint pn_note_comment_flag;
		public uint pn_note_agree_flag;
		public uint pn_note_short_note_comment_flag;
		public uint pn_note_short_note_reply_flag;
		public uint pn_note_birthday_flag;
		public uint allow_note_post_flag;
		public uint allow_comment_post_flag;
		public uint pn_note_crop_share_flag;
		public uint pn_note_themetalk_flag;
		public uint pn_talk_comment_flag;
		public string talk_comment;
	}
}
