namespace Talk
{
	/// <summary>
	/// What the next talk request sends: the open conversation, paging, sort, search and the
	/// options read from the server.
	/// </summary>
	public class SavedPostData
	{
		public Data.CommentData commentData = new Data.CommentData();
		public Data.UserData userData = new Data.UserData();
		public Data.TalkData talkData = new Data.TalkData();
		public uint from;
		public uint count = 20;
		public string sortKey = "created";
		public string sortDirection = "desc";
		public string keyword;
		public uint borderCommentId;
		public uint allowCommentPostFlag, pnTalkCommentFlag;
		public string stampItemId = "000001";
	}
}
