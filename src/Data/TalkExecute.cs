/*
 * The talk list (talk/get_list), the stamp list (item_stamp/get_list), a conversation's push switch
 * (talk_member_option_update/execute) and adding, editing or deleting a message
 * (talk_comment_add/update/delete/execute).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("talk/get_list")]
	public class TalkGetListReceive : BaseReceive
	{
		public TalkData[] talk_list;
		/// <summary>
		/// The conversation count the server reports beside the page in talk_list.
		/// </summary>
		public uint talk_count;
	}

	public class TalkGetListSend : BaseSend
	{
		/// <summary>
		/// Paging, as in the quest lists: from is the start index, count the page size.
		/// </summary>
		public uint from;
		public uint count;
	}

	/// <summary>
	/// The stamp list reply declares no fields of its own, so no stamps are read from it here.
	/// </summary>
	[Method(RequestMethod.POST), Uri("item_stamp/get_list")]
	public class ItemStampGetListReceive : BaseReceive
	{
	}

	public class ItemStampGetListSend : BaseSend
	{
	}

	[Method(RequestMethod.POST), Uri("talk_member_option_update/execute")]
	public class TalkMemberOptionUpdateExecuteReceive : BaseReceive
	{
	}

	public class TalkMemberOptionUpdateExecuteSend : BaseSend
	{
		public uint user_id;
		/// <summary>
		/// update_list starts as an empty UpdateList, so a caller sets pn_talk_comment_flag on it
		/// directly without creating one.
		/// </summary>
		public UpdateList update_list = new UpdateList();
	}

	[Method(RequestMethod.POST), Uri("talk_comment_add/execute")]
	public class TalkCommentAddExecuteReceive : BaseReceive
	{
	}

	public class TalkCommentAddExecuteSend : BaseSend
	{
		/// <summary>
		/// user_id names the conversation partner, as in TalkData.
		/// </summary>
		public uint user_id;
		public string talk_comment;
		/// <summary>
		/// stamp_flag marks the message as a stamp; TalkData reports the same through
		/// latest_comment_stamp_flag.
		/// </summary>
		public uint stamp_flag;
	}

	[Method(RequestMethod.POST), Uri("talk_comment_update/execute")]
	public class TalkCommentUpdateExecuteReceive : BaseReceive
	{
	}

	public class TalkCommentUpdateExecuteSend : BaseSend
	{
		public uint user_id;
		public uint comment_id;
		/// <summary>
		/// The new text goes in update_list.talk_comment; comment_id with user_id picks the
		/// message.
		/// </summary>
		public UpdateList update_list = new UpdateList();
	}

	[Method(RequestMethod.POST), Uri("talk_comment_delete/execute")]
	public class TalkCommentDeleteExecuteReceive : BaseReceive
	{
	}

	public class TalkCommentDeleteExecuteSend : BaseSend
	{
		public uint user_id;
		/// <summary>
		/// comment_id and user_id together pick the message to delete.
		/// </summary>
		public uint comment_id;
	}
}
