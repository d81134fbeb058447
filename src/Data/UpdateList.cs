namespace Data
{
	/// <summary>
	/// The update_list of the generic *_update/execute requests; the areas that send one add the fields they set.
	/// </summary>
	public class UpdateList
	{
		public string talk_comment;
		public uint pn_talk_comment_flag;
		public uint allow_comment_post_flag;
	}
}
