namespace Data
{
	/// <summary>
	/// One conversation in the talk list: the partner, the latest message and the unread count.
	/// </summary>
	public class TalkData
	{
		public uint user_id;
		public UserData user_data;
		public string latest_comment;
		public uint latest_comment_stamp_flag;
		public uint latest_comment_user_id;
		public uint latest_comment_created;
		public uint latest_comment_id;
		public uint new_count;
		public uint pn_talk_comment_flag;
	}

	/// <summary>
	/// The player's talk settings: whether others may talk to them, and talk pushes.
	/// </summary>
	public class TalkOptionData
	{
		public uint allow_comment_post_flag;
		public uint pn_talk_comment_flag;
	}
}
