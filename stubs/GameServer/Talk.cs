/*
 * Part of the game-server stand-in: one-to-one talk. Messages between two users, the talk list
 * built from them (latest message, unread count) and each conversation's push switch (the
 * player's own talk settings are Option.cs's). talk/get answers once the client's CommentData exists (issue 11).
 */
using System.Collections.Generic;
using System.Linq;
using Data;

namespace GameServer
{
	public class TalkMessageRecord
	{
		public uint comment_id;
		public int user_id;
		public int target_user_id;
		public string comment;
		public uint stamp_flag;
		public uint created;
		public bool read;
	}

	public class TalkOptionRecord
	{
		public int user_id;
		public int target_user_id;
		public uint pn_talk_comment_flag = 1;
	}

	public partial class Store
	{
		public List<TalkMessageRecord> talk_messages = new List<TalkMessageRecord>();
		public List<TalkOptionRecord> talk_options = new List<TalkOptionRecord>();

		public TalkOptionRecord TalkOption(int userId, int targetUserId)
		{
			TalkOptionRecord option = talk_options.Find(r => r.user_id == userId && r.target_user_id == targetUserId);
			if (option == null) talk_options.Add(option = new TalkOptionRecord { user_id = userId, target_user_id = targetUserId });
			return option;
		}
	}

	public partial class Server
	{
		const int STATUS_TALK_DENIED = 301;

		void AddTalkRoutes()
		{
			On<TalkGetListSend>("talk/get_list", (context, send) =>
			{
				int me = context.User.user_id;
				var talks = Store.talk_messages.Where(m => m.user_id == me || m.target_user_id == me)
					.GroupBy(m => m.user_id == me ? m.target_user_id : m.user_id)
					.Select(g => new { partner = Store.FindUser(g.Key), latest = g.OrderByDescending(m => m.comment_id).First(), unread = g.Count(m => m.target_user_id == me && !m.read) })
					.Where(t => t.partner != null).OrderByDescending(t => t.latest.comment_id)
					.Select(t => new TalkData
					{
						user_id = (uint)t.partner.user_id, user_data = UserDataFor(t.partner, context.User),
						latest_comment = t.latest.comment, latest_comment_stamp_flag = t.latest.stamp_flag, latest_comment_user_id = (uint)t.latest.user_id,
						latest_comment_created = t.latest.created, latest_comment_id = t.latest.comment_id, new_count = (uint)t.unread,
						pn_talk_comment_flag = Store.TalkOption(me, t.partner.user_id).pn_talk_comment_flag,
					}).ToArray();
				return new TalkGetListReceive { talk_list = talks.Skip((int)send.from).Take((int)send.count).ToArray(), talk_count = (uint)talks.Length };
			});

			On<ItemStampGetListSend>("item_stamp/get_list", (context, send) => new ItemStampGetListReceive());

			On<TalkMemberOptionUpdateExecuteSend>("talk_member_option_update/execute", (context, send) =>
			{
				if (Store.FindUser((int)send.user_id) == null) return Fail(STATUS_NO_USER, "ユーザーが見つかりません。");
				Store.TalkOption(context.User.user_id, (int)send.user_id).pn_talk_comment_flag = send.update_list.pn_talk_comment_flag;
				Store.Save();
				return new TalkMemberOptionUpdateExecuteReceive();
			});

			On<TalkCommentAddExecuteSend>("talk_comment_add/execute", (context, send) =>
			{
				int me = context.User.user_id, target = (int)send.user_id;
				if (Store.FindUser(target) == null) return Fail(STATUS_NO_USER, "ユーザーが見つかりません。");
				if (string.IsNullOrEmpty(send.talk_comment)) return Fail(STATUS_EMPTY, "メッセージを入力してください。");
				if (OptionData<TalkOptionData>(Store.FindUser(target), "talk.").allow_comment_post_flag == 0 || Store.Has(Store.blocks, target, me)) return Fail(STATUS_TALK_DENIED, "このユーザーにはメッセージを送れません。");
				uint id = Store.talk_messages.Count == 0 ? 1 : Store.talk_messages.Max(m => m.comment_id) + 1;
				Store.talk_messages.Add(new TalkMessageRecord { comment_id = id, user_id = me, target_user_id = target, comment = send.talk_comment, stamp_flag = send.stamp_flag, created = Now });
				Store.Save();
				return new TalkCommentAddExecuteReceive();
			});

			On<TalkCommentUpdateExecuteSend>("talk_comment_update/execute", (context, send) =>
			{
				TalkMessageRecord message = Store.talk_messages.Find(m => m.comment_id == send.comment_id && m.user_id == context.User.user_id);
				if (message == null) return Fail(STATUS_NOT_FOUND, "メッセージが見つかりません。");
				message.comment = send.update_list.talk_comment;
				Store.Save();
				return new TalkCommentUpdateExecuteReceive();
			});

			On<TalkCommentDeleteExecuteSend>("talk_comment_delete/execute", (context, send) =>
			{
				if (Store.talk_messages.RemoveAll(m => m.comment_id == send.comment_id && m.user_id == context.User.user_id) == 0) return Fail(STATUS_NOT_FOUND, "メッセージが見つかりません。");
				Store.Save();
				return new TalkCommentDeleteExecuteReceive();
			});
		}
	}
}
