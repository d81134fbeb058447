/*
 * Part of the game-server stand-in: one-to-one talk. Messages between two users, the talk list
 * built from them (latest message, unread count) and each conversation's push switch (the
 * player's own talk settings are Option.cs's).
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
		IEnumerable<TalkMessageRecord> Conversation(int userId, int partnerId)
		{
			return Store.talk_messages.Where(m => m.user_id == userId && m.target_user_id == partnerId || m.user_id == partnerId && m.target_user_id == userId);
		}

		/// <summary>
		/// A conversation as the talk list shows it: the partner, the latest message (if any) and the unread count.
		/// </summary>
		TalkData TalkDataFor(User me, User partner)
		{
			TalkMessageRecord latest = Conversation(me.user_id, partner.user_id).OrderByDescending(m => m.comment_id).FirstOrDefault() ?? new TalkMessageRecord();
			return new TalkData
			{
				user_id = (uint)partner.user_id, user_data = UserDataFor(partner, me),
				latest_comment = latest.comment, latest_comment_stamp_flag = latest.stamp_flag, latest_comment_user_id = (uint)latest.user_id,
				latest_comment_created = latest.created, latest_comment_id = latest.comment_id,
				new_count = (uint)Conversation(me.user_id, partner.user_id).Count(m => m.target_user_id == me.user_id && !m.read),
				pn_talk_comment_flag = Store.TalkOption(me.user_id, partner.user_id).pn_talk_comment_flag,
			};
		}

		const int STATUS_TALK_DENIED = 301;

		void AddTalkRoutes()
		{
			// the words the talk input warns about (one a line)
			BundleAssets["resource/checkword_talk.txt"] = new[] { "LINE", "メアド", "電話番号", "会いませんか" };
			On<TalkGetListSend>("talk/get_list", (context, send) =>
			{
				int me = context.User.user_id;
				TalkData[] talks = Store.talk_messages.Where(m => m.user_id == me || m.target_user_id == me)
					.Select(m => Store.FindUser(m.user_id == me ? m.target_user_id : m.user_id)).Where(u => u != null).Distinct()
					.Select(u => TalkDataFor(context.User, u)).OrderByDescending(t => t.latest_comment_id).ToArray();
				return new TalkGetListReceive { talk_list = talks.Skip((int)send.from).Take((int)send.count).ToArray(), talk_count = (uint)talks.Length };
			});

			On<TalkGetSend>("talk/get", (context, send) =>
			{
				int me = context.User.user_id;
				User partner = Store.FindUser((int)send.user_id);
				if (partner == null) return Fail(STATUS_NO_USER, "ユーザーが見つかりません。");
				List<TalkMessageRecord> messages = Conversation(me, partner.user_id).Where(m => m.comment_id > send.border_comment_id).OrderByDescending(m => m.comment_id).ToList();
				TalkData talk = TalkDataFor(context.User, partner);
				messages.ForEach(m => m.read |= m.target_user_id == me);
				Store.Save();
				return new TalkGetReceive
				{
					min_reload_interval = 30, talk_data = talk, comment_count = (uint)messages.Count, border_comment_id = send.border_comment_id,
					comment_list = messages.Skip((int)send.from).Take((int)send.count).Select(m => new CommentData
					{
						comment_id = m.comment_id, user_id = (uint)m.user_id, comment = m.comment, stamp_flag = m.stamp_flag, created = m.created,
						read_count = m.user_id == me && m.read ? 1u : 0u, user_data = UserDataFor(m.user_id == me ? context.User : partner, context.User),
					}).ToArray(),
				};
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
