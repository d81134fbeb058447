/*
 * Comments on a note or replies to a comment (note_comment_add/execute).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("note_comment_add/execute")]
	public class NoteCommentAddExecuteReceive : BaseReceive
	{
		public RewardItemData[] reward_item_list;
	}

	public class NoteCommentAddExecuteSend : BaseSend
	{
		public uint note_type;
		public uint note_id;
		public uint parent_comment_id;
		public string note_comment;
	}
}
