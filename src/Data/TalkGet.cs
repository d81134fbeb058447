/*
 * One conversation (talk/get): messages newest first, a page before border_comment_id, and how
 * often to reload.
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("talk/get")]
	public class TalkGetReceive : BaseReceive
	{
		public uint min_reload_interval;
		public TalkData talk_data;
		public CommentData[] comment_list;
		public uint comment_count;
		public uint border_comment_id;
	}

	public class TalkGetSend : BaseSend
	{
		public uint user_id;
		public uint from;
		public uint count;
		public uint border_comment_id;
	}
}
