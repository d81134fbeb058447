/*
 * One note with its comments and agreeing users (note/get).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("note/get")]
	public class NoteGetReceive : BaseReceive
	{
		public NoteData note_data;
		public CommentData[] comment_list;
		public AgreeUserData[] agree_user_list;
	}

	public class NoteGetSend : BaseSend
	{
		public uint note_type;
		public uint note_id;
	}
}
