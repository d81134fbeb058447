namespace Data
{
	/// <summary>
	/// A comment on a note (or a talk comment): who wrote it, to which note or parent comment, and when.
	/// </summary>
	public class CommentData
	{
		public uint note_id;
		public uint comment_id;
		public uint parent_comment_id;
		public uint user_id;
		public string comment;
		public uint stamp_flag;
		public uint read_count;
		public uint new_flag;
		public uint created;
		public UserData user_data;
	}
}
