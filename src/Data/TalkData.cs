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
}
