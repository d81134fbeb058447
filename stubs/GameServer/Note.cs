/*
 * Part of the game-server stand-in: the notes (note_type 1 normal, 3 birthday, 4 greeting on
 * another user's board), their agrees and comments, the timelines and notifications computed from
 * them. NoteSquare reads the same notes; the note settings (who may post greetings and comments)
 * are Option's (NoteOptionOf).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;

namespace GameServer
{
	public class NoteRecord
	{
		public int note_id;
		public int note_type;
		public int user_id;                 // the writer
		public int counterpart_user_id;     // a greeting's board owner
		public int category_id, access_type, comment_flag;
		public string note_description;
		public string attached_image_url = "";
		public string omikuji_date_id;
		public int omikuji_result_id;
		public string diet_memo_id;
		public string pedometer_date_id;
		public uint created, modified;
		public List<NoteAgreeRecord> agrees = new List<NoteAgreeRecord>();
		public List<NoteCommentRecord> comments = new List<NoteCommentRecord>();
	}

	public class NoteAgreeRecord
	{
		public int user_id;
		public uint created;
	}

	public class NoteCommentRecord
	{
		public int comment_id, user_id, parent_comment_id;
		public string comment;
		public uint created;
	}

	public partial class Store
	{
		public int next_note_id = 100, next_comment_id = 100;
		public List<NoteRecord> notes = new List<NoteRecord>();
		public List<CategoryData> note_categories = new List<CategoryData>();
	}

	public partial class Server
	{
		public const int NOTE_NORMAL = 1, NOTE_BIRTHDAY = 3, NOTE_GREETING = 4;
		const int STATUS_NO_NOTE = 601, STATUS_NOT_WRITER = 602, STATUS_NOT_ALLOWED = 603, STATUS_NO_COMMENT = 604;

		/// <summary>
		/// Whether the viewer may see the note: the writer and a greeting's board owner always;
		/// others by access_type (1 everyone and the square, 2 everyone, 3 friends, 4 only the writer).
		/// </summary>
		NoteOptionData NoteOptionOf(int userId)
		{
			return OptionData<NoteOptionData>(Store.FindUser(userId), "note.");
		}

		bool CanSee(NoteRecord note, int viewer)
		{
			if (note.user_id == viewer || note.counterpart_user_id == viewer) return true;
			if (note.access_type == 3) return Store.AreFriends(note.user_id, viewer);
			return note.access_type != 4;
		}

		NoteRecord FindNote(int noteId, int viewer)
		{
			NoteRecord note = Store.notes.Find(n => n.note_id == noteId);
			return note != null && CanSee(note, viewer) ? note : null;
		}

		UserData UserDataOf(int userId, User viewer)
		{
			User user = Store.FindUser(userId);
			return user == null ? new UserData { user_id = (uint)userId, name = "" } : UserDataFor(user, viewer);
		}

		NoteData NoteDataFor(NoteRecord note, User viewer)
		{
			NoteCommentRecord latest = note.comments.LastOrDefault();
			var data = new NoteData
			{
				note_id = (uint)note.note_id, note_type = (uint)note.note_type, user_id = (uint)note.user_id,
				category_id = (uint)note.category_id, access_type = (uint)note.access_type, comment_flag = (uint)note.comment_flag,
				agree_flag = note.agrees.Exists(a => a.user_id == viewer.user_id) ? 1u : 0u,
				comment_count = (uint)note.comments.Count, agree_count = (uint)note.agrees.Count,
				note_description = note.note_description, attached_image_url = note.attached_image_url ?? "",
				latest_comment = latest != null ? latest.comment : "",
				user_data = UserDataOf(note.user_id, viewer),
				created = note.created, modified = note.modified,
			};
			if (note.counterpart_user_id != 0) data.counterpart_user_data = UserDataOf(note.counterpart_user_id, viewer);
			if (latest != null)
			{
				data.latest_comment_id = (uint)latest.comment_id;
				data.latest_comment_user_id = (uint)latest.user_id;
				data.latest_comment_created = latest.created;
				data.latest_comment_user_data = UserDataOf(latest.user_id, viewer);
			}
			if (note.omikuji_date_id != null) data.omikuji_data = new OmikujiData { date_id = note.omikuji_date_id, result_id = (uint)note.omikuji_result_id };
			if (note.diet_memo_id != null)
			{
				DietRecord memo = Store.diet_records.Find(r => r.user_id == note.user_id && r.id == note.diet_memo_id) ?? new DietRecord { id = note.diet_memo_id };
				data.diet_memo_data = new DietMemoData { diet_memo_id = memo.id, calorie = memo.calorie, diet_name = memo.diet_name, text = memo.text, created = memo.created };
			}
			if (note.pedometer_date_id != null)
			{
				StepDay day = Store.step_days.Find(d => d.user_id == note.user_id && d.date_id == note.pedometer_date_id);
				data.pedometer_daily_data = new DailyData { date_id = note.pedometer_date_id, step_count = day != null ? (uint)day.step_count : 0, coin_count = day != null ? (uint)day.coin_count : 0 };
			}
			return data;
		}

		/// <summary>
		/// A page (from, count) of the notes, newest first, with the whole count.
		/// </summary>
		object Timeline(Context context, Func<NoteRecord, bool> which, uint from, uint count)
		{
			int me = context.User.user_id;
			List<NoteRecord> all = Store.notes.Where(n => which(n) && CanSee(n, me)).OrderByDescending(n => n.created).ThenByDescending(n => n.note_id).ToList();
			TimelineData[] page = all.Skip((int)from).Take((int)count).Select(n => new TimelineData
			{
				note_id = (uint)n.note_id, note_data = NoteDataFor(n, context.User), user_data = UserDataOf(n.user_id, context.User),
			}).ToArray();
			return new NoteGetAllTimelineReceive { timeline_list = page, timeline_count = (uint)all.Count };
		}

		static bool OnTimeline(NoteRecord n) { return n.note_type != NOTE_GREETING; }

		/// <summary>
		/// The user's friends whose birthday is today, each with the birthday note the server keeps for it.
		/// </summary>
		List<FriendData> BirthdayFriends(User viewer)
		{
			var list = new List<FriendData>();
			DateTime today = GameTime.SharedInstance.Now;
			foreach (User friend in Store.users.Where(u => u.user_id != viewer.user_id && Store.AreFriends(u.user_id, viewer.user_id)))
			{
				if (friend.profile.birth_month != today.Month || friend.profile.birth_day != today.Day) continue;
				uint start = (uint)new DateTime(today.Year, today.Month, today.Day).ToUniversalTime().Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
				NoteRecord note = Store.notes.Find(n => n.note_type == NOTE_BIRTHDAY && n.user_id == friend.user_id && n.created >= start);
				if (note == null)
				{
					note = new NoteRecord { note_id = Store.next_note_id++, note_type = NOTE_BIRTHDAY, user_id = friend.user_id, access_type = 3, comment_flag = 1, note_description = "", created = Now, modified = Now };
					Store.notes.Add(note);
					Store.Save();
				}
				if (note.comments.Exists(c => c.user_id == viewer.user_id)) continue;
				list.Add(new FriendData { user_data = UserDataFor(friend, viewer), note_type = NOTE_BIRTHDAY, note_id = (uint)note.note_id });
			}
			return list;
		}

		object CheckNoteText(string text, int noteType)
		{
			if (string.IsNullOrEmpty(text)) return Fail(STATUS_EMPTY, Note.NoteDefine.TEXT_NO_TEXT_INPUT_ERROR);
			if (text.Length > (noteType == NOTE_GREETING ? 160 : 500)) return Fail(STATUS_TOO_LONG, noteType == NOTE_GREETING ? Note.NoteDefine.TEXT_COMMENT_INPUT_ERROR : Note.NoteDefine.TEXT_NOTE_INPUT_ERROR);
			return null;
		}

		void AddNoteRoutes()
		{
			On<NoteGetCategoryListSend>("note/get_category_list", (context, send) => new NoteGetCategoryListReceive { category_list = Store.note_categories.ToArray() });
			On<NoteGetNewBirthdayFriendListSend>("note/get_new_birthday_friend_list", (context, send) =>
				new NoteGetNewBirthdayFriendListReceive { new_birthday_friend_list = BirthdayFriends(context.User).ToArray() });
			On<NoteGetAllTimelineSend>("note/get_all_timeline", (context, send) =>
				Timeline(context, n => OnTimeline(n) && (n.user_id == context.User.user_id || Store.AreFriends(n.user_id, context.User.user_id)), send.from, send.count));
			On<NoteGetFriendsTimelineSend>("note/get_friends_timeline", (context, send) =>
				Timeline(context, n => OnTimeline(n) && n.user_id != context.User.user_id && Store.AreFriends(n.user_id, context.User.user_id), send.from, send.count));
			On<NoteGetUserTimelineSend>("note/get_user_timeline", (context, send) =>
				Timeline(context, n => OnTimeline(n) && n.user_id == (int)send.user_id, send.from, send.count));
			On<NoteGetOtherTimelineSend>("note/get_other_timeline", (context, send) =>
				Timeline(context, n => n.note_type == NOTE_GREETING && n.counterpart_user_id == (int)send.user_id, send.from, send.count));

			On<NoteGetActionHistorySend>("note/get_action_history", (context, send) =>
			{
				int me = context.User.user_id;
				var all = new List<HistoryData>();
				foreach (NoteRecord note in Store.notes)
				{
					if (note.user_id == me || note.counterpart_user_id == me)
					{
						foreach (NoteAgreeRecord agree in note.agrees.Where(a => a.user_id != me))
							all.Add(new HistoryData { user_id = (uint)agree.user_id, note_type = (uint)note.note_type, note_id = (uint)note.note_id, agree_flag = 1, created = agree.created });
					}
					if (note.note_type == NOTE_GREETING && note.counterpart_user_id == me)
						all.Add(new HistoryData { user_id = (uint)note.user_id, note_type = NOTE_GREETING, note_id = (uint)note.note_id, created = note.created });
					foreach (NoteCommentRecord comment in note.comments.Where(c => c.user_id != me))
					{
						bool reply = comment.parent_comment_id != 0 && note.comments.Exists(p => p.comment_id == comment.parent_comment_id && p.user_id == me);
						if (note.user_id == me || reply)
							all.Add(new HistoryData { user_id = (uint)comment.user_id, note_type = (uint)note.note_type, note_id = (uint)note.note_id, reply_flag = reply ? 1u : 0u, created = comment.created });
					}
				}
				all = all.OrderByDescending(h => h.created).ToList();
				foreach (HistoryData history in all)
				{
					history.user_data = UserDataOf((int)history.user_id, context.User);
					history.elapsed = Now > history.created ? Now - history.created : 0;
				}
				return new NoteGetActionHistoryReceive { history_list = all.Skip((int)send.from).Take((int)send.count).ToArray(), history_count = (uint)all.Count };
			});

			On<NoteGetSend>("note/get", (context, send) =>
			{
				NoteRecord note = FindNote((int)send.note_id, context.User.user_id);
				if (note == null) return Fail(STATUS_NO_NOTE, "このノートは削除されました。");
				return new NoteGetReceive
				{
					note_data = NoteDataFor(note, context.User),
					comment_list = note.comments.Select(c => new CommentData
					{
						note_id = (uint)note.note_id, comment_id = (uint)c.comment_id, parent_comment_id = (uint)c.parent_comment_id, user_id = (uint)c.user_id,
						comment = c.comment, created = c.created, user_data = UserDataOf(c.user_id, context.User),
					}).ToArray(),
					agree_user_list = note.agrees.Select(a => new AgreeUserData { user_id = (uint)a.user_id, created = a.created, user_data = UserDataOf(a.user_id, context.User) }).ToArray(),
				};
			});

			On<NoteAddExecuteSend>("note_add/execute", (context, send) =>
			{
				int type = (int)send.note_type;
				object bad = CheckNoteText(send.note_description, type);
				if (bad != null) return bad;
				int board = 0;
				if (type == NOTE_GREETING)
				{
					board = (int)send.user_id;
					if (Store.FindUser(board) == null) return Fail(STATUS_NO_USER, "ユーザーが見つかりません。");
					if (NoteOptionOf(board).allow_note_post_flag == 0) return Fail(STATUS_NOT_ALLOWED, "この伝言板には投稿できません。");
				}
				// an omikuji note carries the writer's draw of that day
				OmikujiDraw draw = send.omikuji_date_id == null ? null : Store.omikuji_draws.Find(d => d.user_id == context.User.user_id && d.date_id == send.omikuji_date_id);
				if (send.omikuji_date_id != null && draw == null) return Fail(STATUS_NOT_FOUND, "この日のおみくじはありません。");
				var note = new NoteRecord
				{
					note_id = Store.next_note_id++, note_type = type, user_id = context.User.user_id, counterpart_user_id = board,
					category_id = (int)send.category_id, access_type = type == NOTE_GREETING ? 2 : (int)send.access_type, comment_flag = (int)send.comment_flag,
					note_description = send.note_description, omikuji_date_id = send.omikuji_date_id, diet_memo_id = string.IsNullOrEmpty(send.diet_memo_id) ? null : send.diet_memo_id,
					pedometer_date_id = string.IsNullOrEmpty(send.pedometer_date_id) ? null : send.pedometer_date_id, created = Now, modified = Now,
				};
				if (draw != null) note.omikuji_result_id = (int)draw.result_id;
				Store.notes.Add(note);
				Store.Save();
				CoinGainData coins = EventCoins(context.User, note);
				Store.Save();
				return new NoteAddExecuteReceive { note_id = (uint)note.note_id, coin_gain_data = coins };
			});

			OnForm("note_image_upload/execute", context =>
			{
				string id;
				NoteRecord note = context.Fields.TryGetValue("note_id", out id) ? Store.notes.Find(n => n.note_id.ToString() == id && n.user_id == context.User.user_id) : null;
				if (note == null) return Fail(STATUS_NO_NOTE, "このノートは削除されました。");
				byte[] picture = Picture(context, "closet") ?? Picture(context, "room");
				if (picture == null) return Fail(STATUS_BAD_FORM, "画像が送られていません。");
				Keep(note.note_id + ".png", picture);
				note.attached_image_url = Common.StaticManager.dlServerURL + "note/" + note.note_id + ".png";
				Store.Save();
				return new NoteImageUploadExecuteReceive();
			});

			On<NoteUpdateExecuteSend>("note_update/execute", (context, send) =>
			{
				NoteRecord note = FindNote((int)send.note_id, context.User.user_id);
				if (note == null) return Fail(STATUS_NO_NOTE, "このノートは削除されました。");
				if (note.user_id != context.User.user_id) return Fail(STATUS_NOT_WRITER, "自分のノートではありません。");
				object bad = CheckNoteText(send.update_list.note_description, note.note_type);
				if (bad != null) return bad;
				note.note_description = send.update_list.note_description;
				if (note.note_type != NOTE_GREETING)
				{
					note.category_id = (int)send.update_list.category_id;
					note.access_type = (int)send.update_list.access_type;
					note.comment_flag = (int)send.update_list.comment_flag;
				}
				note.modified = Now;
				Store.Save();
				return new NoteUpdateExecuteReceive();
			});

			On<NoteDeleteExecuteSend>("note_delete/execute", (context, send) =>
			{
				NoteRecord note = FindNote((int)send.note_id, context.User.user_id);
				if (note == null) return Fail(STATUS_NO_NOTE, "このノートは削除されました。");
				if (note.user_id != context.User.user_id && note.counterpart_user_id != context.User.user_id) return Fail(STATUS_NOT_WRITER, "自分のノートではありません。");
				Store.notes.Remove(note);
				Store.Save();
				return new NoteDeleteExecuteReceive();
			});

			On<NoteAgreeAddExecuteSend>("note_agree_add/execute", (context, send) =>
			{
				NoteRecord note = FindNote((int)send.note_id, context.User.user_id);
				if (note == null) return Fail(STATUS_NO_NOTE, "このノートは削除されました。");
				if (note.agrees.Exists(a => a.user_id == context.User.user_id)) return Fail((int)Note.NoteDefine.WWW_ERROR_ALREADY_AGREE, "すでに共感しています。");
				note.agrees.Add(new NoteAgreeRecord { user_id = context.User.user_id, created = Now });
				Store.Save();
				return new NoteAgreeAddExecuteReceive();
			});

			On<NoteAgreeCancelExecuteSend>("note_agree_cancel/execute", (context, send) =>
			{
				NoteRecord note = FindNote((int)send.note_id, context.User.user_id);
				if (note == null) return Fail(STATUS_NO_NOTE, "このノートは削除されました。");
				if (note.agrees.RemoveAll(a => a.user_id == context.User.user_id) == 0) return Fail((int)Note.NoteDefine.WWW_ERROR_NOT_AGREE_YET, "まだ共感していません。");
				Store.Save();
				return new NoteAgreeCancelExecuteReceive();
			});

			On<NoteCommentAddExecuteSend>("note_comment_add/execute", (context, send) =>
			{
				NoteRecord note = FindNote((int)send.note_id, context.User.user_id);
				if (note == null) return Fail(STATUS_NO_NOTE, "このノートは削除されました。");
				object bad = CheckNoteText(send.note_comment, NOTE_GREETING);
				if (bad != null) return bad;
				bool own = note.user_id == context.User.user_id;
				if (!own && (note.comment_flag == 0 || NoteOptionOf(note.user_id).allow_comment_post_flag == 0)) return Fail(STATUS_NOT_ALLOWED, "このノートにはコメントできません。");
				note.comments.Add(new NoteCommentRecord { comment_id = Store.next_comment_id++, user_id = context.User.user_id, parent_comment_id = (int)send.parent_comment_id, comment = send.note_comment, created = Now });
				Store.Save();
				return new NoteCommentAddExecuteReceive();
			});

			On<NoteCommentUpdateExecuteSend>("note_comment_update/execute", (context, send) =>
			{
				NoteRecord note = FindNote((int)send.note_id, context.User.user_id);
				NoteCommentRecord comment = note == null ? null : note.comments.Find(c => c.comment_id == (int)send.comment_id && c.user_id == context.User.user_id);
				if (comment == null) return Fail(STATUS_NO_COMMENT, "このコメントは削除されました。");
				object bad = CheckNoteText(send.update_list.note_comment, NOTE_GREETING);
				if (bad != null) return bad;
				comment.comment = send.update_list.note_comment;
				Store.Save();
				return new NoteCommentUpdateExecuteReceive();
			});

			On<NoteCommentDeleteExecuteSend>("note_comment_delete/execute", (context, send) =>
			{
				NoteRecord note = FindNote((int)send.note_id, context.User.user_id);
				if (note == null || note.comments.RemoveAll(c => c.comment_id == (int)send.comment_id && (c.user_id == context.User.user_id || note.user_id == context.User.user_id)) == 0)
					return Fail(STATUS_NO_COMMENT, "このコメントは削除されました。");
				Store.Save();
				return new NoteCommentDeleteExecuteReceive();
			});

			On<NoteBatchUpdateExecuteSend>("note_batch_update/execute", (context, send) =>
			{
				if (send.update_list.access_type < 1 || send.update_list.access_type > 4) return Fail(STATUS_BAD_INPUT, "公開範囲を選んでください。");
				foreach (NoteRecord note in Store.notes.Where(n => n.user_id == context.User.user_id && n.note_type == NOTE_NORMAL)) note.access_type = (int)send.update_list.access_type;
				Store.Save();
				return new NoteBatchUpdateExecuteReceive();
			});

		}
	}
}
