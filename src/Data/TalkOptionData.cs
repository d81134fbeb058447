namespace Data
{
	/// <summary>
	/// The player's talk settings: the push notice of talk messages and who may write.
	/// </summary>
	public class TalkOptionData
	{
		public uint pn_talk_comment_flag;
		public uint allow_comment_post_flag;
	}
}
