/*
 * Part of the game-server stand-in: profile edits, the birthday, friend requests, blocks,
 * watering another user's garden, and reports.
 */
using System;
using System.Collections.Generic;
using Common;
using Data;

namespace GameServer
{
	public class PairRecord
	{
		public int user_id;
		public int target_user_id;
		public string text;
		public uint created;
	}

	public class ReportRecord
	{
		public int user_id;
		public uint target_user_id, reason_id, target_type, primary_id, secondary_id, tertiary_id;
	}

	public partial class Store
	{
		public List<PairRecord> friend_requests = new List<PairRecord>();
		public List<PairRecord> friends = new List<PairRecord>();
		public List<PairRecord> blocks = new List<PairRecord>();
		public List<PairRecord> waters = new List<PairRecord>();
		public List<ReasonData> abuse_reasons = new List<ReasonData>();
		public List<ReportRecord> reports = new List<ReportRecord>();

		public bool Has(List<PairRecord> list, int userId, int targetUserId)
		{
			return list.Exists(r => r.user_id == userId && r.target_user_id == targetUserId);
		}

		public bool AreFriends(int a, int b)
		{
			return Has(friends, a, b) || Has(friends, b, a);
		}
	}

	public partial class Server
	{
		public const int BLOCKLIST_MAX = 50;
		const int STATUS_EMPTY = 11, STATUS_TOO_LONG = 12, STATUS_NAME_LOCKED = 14, STATUS_BIRTHDAY_SET = 15, STATUS_BAD_INPUT = 16;
		const int STATUS_ALREADY_FRIEND = 202, STATUS_ALREADY_REQUESTED = 203, STATUS_REQUEST_SELF = 209, STATUS_WATERED = 108;

		static uint Now { get { return (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

		/// <summary>
		/// The day of a time on the phone's clock (days since 1970-01-01 there), as omikuji, diet and the pedometer take the day.
		/// </summary>
		static uint LocalDay(uint time) { return (uint)(DateTimeOffset.FromUnixTimeSeconds(time).LocalDateTime.Date - new DateTime(1970, 1, 1)).Days; }

		static uint WaterDay { get { return LocalDay(Now); } }

		void AddProfileRoutes()
		{
			On<Dictionary<string, object>>("user_profile_update/execute", (context, send) =>
			{
				User user = context.User;
				var list = (Dictionary<string, object>)send["update_list"];
				object value;
				if (list.TryGetValue("name", out value) && (string)value != user.name)
				{
					if (user.profile.name_editable_flag == 0) return Fail(STATUS_NAME_LOCKED, "ニックネームは、まだ変更できません。");
					Dictionary<string, object> bad = CheckText((string)value, 10, "ニックネーム");
					if (bad != null) return bad;
				}
				foreach (var field in new[] { new { name = "tweet", max = 45, label = "ひとこと" }, new { name = "introduction", max = 280, label = "自己紹介" } })
				{
					if (list.TryGetValue(field.name, out value) && ((string)value).Length > field.max) return Fail(STATUS_TOO_LONG, field.label + "は" + field.max + "文字までです。");
				}
				if (list.TryGetValue("name", out value) && (string)value != user.name)
				{
					user.name = (string)value;
					user.profile.name_editable_flag = 0;
					user.profile.name_modified = Now;
				}
				if (list.TryGetValue("tweet", out value)) user.profile.tweet = (string)value;
				if (list.TryGetValue("introduction", out value)) user.profile.introduction = (string)value;
				if (list.TryGetValue("hobby", out value)) user.profile.hobby = (string)value ?? "";
				if (list.ContainsKey("introduction") && list.ContainsKey("hobby"))
				{
					// a full edit sends the three choices, a cleared one as null
					user.profile.generation = Number(list, "generation");
					user.profile.job = Number(list, "job");
					user.profile.blood_type = Number(list, "blood_type");
				}
				Store.Save();
				return new UserProfileUpdateExecuteReceive();
			});

			// a robot's texts, by its owner only
			On<Dictionary<string, object>>("avatar_profile_update/execute", (context, send) =>
			{
				AvatarRecord avatar = Store.FindAvatar(context.User.user_id, (int)Number(send, "avatar_id"));
				if (avatar == null) return Fail(STATUS_NOT_FOUND, "アバターが見つかりません。");
				var list = (Dictionary<string, object>)send["update_list"];
				object value;
				if (list.TryGetValue("avatar_name", out value))
				{
					Dictionary<string, object> bad = CheckText((string)value, 10, "名前");
					if (bad != null) return bad;
					avatar.name = (string)value;
				}
				foreach (var field in new[] { new { name = "avatar_tweet", max = 45, label = "ひとこと" }, new { name = "avatar_introduction", max = 280, label = "自己紹介" } })
				{
					if (list.TryGetValue(field.name, out value) && ((string)value).Length > field.max) return Fail(STATUS_TOO_LONG, field.label + "は" + field.max + "文字までです。");
				}
				if (list.TryGetValue("avatar_tweet", out value)) avatar.tweet = (string)value;
				if (list.TryGetValue("avatar_introduction", out value)) avatar.introduction = (string)value;
				Store.Save();
				return new AvatarProfileUpdateExecuteReceive();
			});

			On<UserBirthdaySetExecuteSend>("user_birthday_set/execute", (context, send) =>
			{
				UserData profile = context.User.profile;
				if (profile.birth_month != 0) return Fail(STATUS_BIRTHDAY_SET, "誕生日は、一度設定すると変更できません。");
				if (send.birth_month < 1 || send.birth_month > 12 || send.birth_day < 1 || send.birth_day > DateTime.DaysInMonth(2000, (int)send.birth_month))
				{
					return Fail(STATUS_BAD_INPUT, "誕生日が正しくありません。");
				}
				profile.birth_month = send.birth_month;
				profile.birth_day = send.birth_day;
				profile.zodiac = Zodiac(send.birth_month, send.birth_day);
				Store.Save();
				return new UserBirthdaySetExecuteReceive();
			});

			On<FriendRequestAddExecuteSend>("friend_request_add/execute", (context, send) =>
			{
				int me = context.User.user_id, target = (int)send.user_id;
				if (Store.FindUser(target) == null) return Fail(STATUS_NO_USER, "ユーザーが見つかりません。");
				if (target == me) return Fail(STATUS_REQUEST_SELF, "自分には友だち申請できません。");
				if (Store.AreFriends(me, target)) return Fail(STATUS_ALREADY_FRIEND, "すでに友だちです。");
				if (Store.Has(Store.friend_requests, me, target)) return Fail(STATUS_ALREADY_REQUESTED, "すでに友だち申請しています。");
				Store.friend_requests.Add(new PairRecord { user_id = me, target_user_id = target, text = send.request_comment, created = Now });
				Store.Save();
				return new FriendRequestAddExecuteReceive();
			});

			On<BlocklistAddExecuteSend>("blocklist_add/execute", (context, send) =>
			{
				int me = context.User.user_id, target = (int)send.user_id;
				if (Store.FindUser(target) == null) return Fail(STATUS_NO_USER, "ユーザーが見つかりません。");
				if (!Store.Has(Store.blocks, me, target))
				{
					if (Store.blocks.FindAll(r => r.user_id == me).Count >= BLOCKLIST_MAX) return Fail(StaticManager.WWW_STATUS_BLOCKLIST_LIMIT, "ブロックリストが上限に達しています。");
					Store.blocks.Add(new PairRecord { user_id = me, target_user_id = target, created = Now });
					Store.friends.RemoveAll(r => (r.user_id == me && r.target_user_id == target) || (r.user_id == target && r.target_user_id == me));
					Store.friend_requests.RemoveAll(r => (r.user_id == me && r.target_user_id == target) || (r.user_id == target && r.target_user_id == me));
					Store.Save();
				}
				return new BlocklistAddExecuteReceive();
			});

			On<GardenWaterExecuteSend>("garden_water/execute", (context, send) =>
			{
				int me = context.User.user_id, target = (int)send.user_id;
				if (Store.FindUser(target) == null) return Fail(STATUS_NO_USER, "ユーザーが見つかりません。");
				if (WateredToday(me, target)) return Fail(STATUS_WATERED, "既に水やり済みです。");
				Store.waters.Add(new PairRecord { user_id = me, target_user_id = target, created = Now });
				Store.Save();
				return new GardenWaterExecuteReceive();
			});

			On<AbuseGetReasonListSend>("abuse/get_reason_list", (context, send) => new AbuseGetReasonListReceive { reason_list = Store.abuse_reasons.ToArray() });

			On<AbuseReportExecuteSend>("abuse_report/execute", (context, send) =>
			{
				if (Store.FindUser((int)send.user_id) == null) return Fail(STATUS_NO_USER, "ユーザーが見つかりません。");
				if (!Store.abuse_reasons.Exists(r => r.reason_id == send.reason_id)) return Fail(STATUS_BAD_INPUT, "申告理由を選んでください。");
				Store.reports.Add(new ReportRecord
				{
					user_id = context.User.user_id, target_user_id = send.user_id, reason_id = send.reason_id, target_type = send.target_type,
					primary_id = send.primary_id, secondary_id = send.secondary_id, tertiary_id = send.tertiary_id,
				});
				Store.Save();
				return new AbuseReportExecuteReceive();
			});
		}

		static Dictionary<string, object> CheckText(string text, int max, string label)
		{
			if (string.IsNullOrEmpty(text)) return Fail(STATUS_EMPTY, label + "を入力してください。");
			if (text.Length > max) return Fail(STATUS_TOO_LONG, label + "は" + max + "文字までです。");
			return null;
		}

		static uint Number(Dictionary<string, object> list, string key)
		{
			object value;
			return list.TryGetValue(key, out value) && value != null ? Convert.ToUInt32(value) : 0u;
		}

		/// <summary>
		/// 1 おひつじ座 (from March 21) ... 12 うお座, as the profile names them.
		/// </summary>
		static uint Zodiac(uint month, uint day)
		{
			int[] starts = { 20, 19, 21, 20, 21, 22, 23, 23, 23, 24, 23, 22 }; // first day of the sign that begins in each month
			int sign = ((int)month + 9 - (day < starts[month - 1] ? 1 : 0)) % 12; // 0 = おひつじ座 starting in March
			return (uint)(sign + 1);
		}

		/// <summary>
		/// What another viewer may see of the profile: the birthday by its visibility, and the
		/// flags that depend on who asks.
		/// </summary>
		void FillViewerFields(UserData data, User user, User viewer)
		{
			if (viewer == null || data.self_flag == 1) return;
			bool friend = Store.AreFriends(user.user_id, viewer.user_id);
			data.friend_flag = friend ? 1u : 0u;
			data.request_sent_flag = Store.Has(Store.friend_requests, viewer.user_id, user.user_id) ? 1u : 0u;
			data.request_received_flag = Store.Has(Store.friend_requests, user.user_id, viewer.user_id) ? 1u : 0u;
			data.water_flag = WateredToday(viewer.user_id, user.user_id) ? 1u : 0u;
			if (data.birthday_open_type == 3 || (data.birthday_open_type == 2 && !friend))
			{
				data.birth_month = 0;
				data.birth_day = 0;
			}
		}
	}
}
