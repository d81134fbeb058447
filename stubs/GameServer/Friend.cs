/*
 * Part of the game-server stand-in: the friend list (friends with the viewer's memo and favourite
 * marks, search), the friend requests sent and received (accept, reject, cancel) and ending
 * friendships. Friends and requests are the records Profile.cs keeps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Data;

namespace GameServer
{
	public class FriendNoteRecord
	{
		public int user_id;
		public int target_user_id;
		public string note = "";
		public uint favorite_flag;
	}

	public partial class Store
	{
		public List<FriendNoteRecord> friend_notes = new List<FriendNoteRecord>();

		public FriendNoteRecord FriendNote(int userId, int targetUserId)
		{
			FriendNoteRecord note = friend_notes.Find(r => r.user_id == userId && r.target_user_id == targetUserId);
			if (note == null) friend_notes.Add(note = new FriendNoteRecord { user_id = userId, target_user_id = targetUserId });
			return note;
		}

		public static bool Pair(PairRecord r, int a, int b)
		{
			return (r.user_id == a && r.target_user_id == b) || (r.user_id == b && r.target_user_id == a);
		}
	}

	public partial class Server
	{
		public const int FRIEND_MAX = 100;
		const int STATUS_NOT_FRIEND = 204, STATUS_NO_REQUEST = 205, STATUS_FRIEND_LIMIT = 206;

		void AddFriendRoutes()
		{
			On<FriendGetListSend>("friend/get_list", (context, send) =>
			{
				UserData[] all = Friends(context.User, send.sort_direction == "asc");
				return new FriendGetListReceive { user_list = all.Skip((int)send.from).Take((int)send.count).ToArray(), user_count = (uint)all.Length };
			});

			On<FriendSearchUserSend>("friend/search_user", (context, send) =>
			{
				UserData[] found = Friends(context.User, false).Where(u => u.name.Contains(send.keyword ?? "")).ToArray();
				return new FriendSearchUserReceive { user_list = found.Skip((int)send.from).Take((int)send.count).ToArray(), user_count = (uint)found.Length };
			});

			On<UserGetUserByUidSend>("user/get_user_by_uid", (context, send) =>
			{
				User user = Store.users.Find(u => u.profile.uid == send.uid);
				if (user == null) return Fail(STATUS_NO_USER, "ユーザーが見つかりません。");
				return new UserGetUserByUidReceive { uid = send.uid, user_data = UserDataFor(user, context.User) };
			});

			On<FriendGetSummarySend>("friend/get_summary", (context, send) =>
			{
				int me = context.User.user_id;
				return new FriendGetSummaryReceive
				{
					friend_count = (uint)Store.friends.Count(r => r.user_id == me || r.target_user_id == me), friend_max = FRIEND_MAX,
					received_request_count = (uint)Store.friend_requests.Count(r => r.target_user_id == me),
					sent_request_count = (uint)Store.friend_requests.Count(r => r.user_id == me),
				};
			});

			On<FriendRequestGetListSend>("friend_request/get_received_list", (context, send) =>
				new FriendRequestGetReceivedListReceive { request_list = Requests(context.User, false) });
			On<FriendRequestGetListSend>("friend_request/get_sent_list", (context, send) =>
				new FriendRequestGetSentListReceive { request_list = Requests(context.User, true) });

			On<FriendUserExecuteSend>("friend_request_accept/execute", (context, send) =>
			{
				int me = context.User.user_id, from = (int)send.user_id;
				if (!Store.Has(Store.friend_requests, from, me)) return Fail(STATUS_NO_REQUEST, "友だち申請が見つかりません。");
				if (Store.friends.Count(r => r.user_id == me || r.target_user_id == me) >= FRIEND_MAX) return Fail(STATUS_FRIEND_LIMIT, "友だちの数が上限に達しています。");
				Store.friend_requests.RemoveAll(r => Store.Pair(r, me, from));
				Store.friends.Add(new PairRecord { user_id = from, target_user_id = me, created = Now });
				Store.Save();
				return new FriendRequestAcceptExecuteReceive();
			});

			On<FriendUserExecuteSend>("friend_request_reject/execute", (context, send) =>
			{
				if (Store.friend_requests.RemoveAll(r => r.user_id == (int)send.user_id && r.target_user_id == context.User.user_id) == 0) return Fail(STATUS_NO_REQUEST, "友だち申請が見つかりません。");
				Store.Save();
				return new FriendRequestRejectExecuteReceive();
			});

			On<FriendUserExecuteSend>("friend_request_cancel/execute", (context, send) =>
			{
				if (Store.friend_requests.RemoveAll(r => r.user_id == context.User.user_id && r.target_user_id == (int)send.user_id) == 0) return Fail(STATUS_NO_REQUEST, "友だち申請が見つかりません。");
				Store.Save();
				return new FriendRequestCancelExecuteReceive();
			});

			On<FriendBatchCancelExecuteSend>("friend_batch_cancel/execute", (context, send) =>
			{
				int me = context.User.user_id;
				uint[] ids = send.user_id_list ?? new uint[0];
				if (ids.Length == 0 || ids.Any(id => !Store.AreFriends(me, (int)id))) return Fail(STATUS_NOT_FRIEND, "友だちではありません。");
				foreach (uint id in ids) Store.friends.RemoveAll(r => Store.Pair(r, me, (int)id));
				Store.Save();
				return new FriendBatchCancelExecuteReceive();
			});

			On<FriendFavoriteUpdateExecuteSend>("friend_favorite_update/execute", (context, send) =>
			{
				if (!Store.AreFriends(context.User.user_id, (int)send.user_id)) return Fail(STATUS_NOT_FRIEND, "友だちではありません。");
				Store.FriendNote(context.User.user_id, (int)send.user_id).favorite_flag = send.favorite_flag;
				Store.Save();
				return new FriendFavoriteUpdateExecuteReceive();
			});

			On<FriendNoteUpdateExecuteSend>("friend_note_update/execute", (context, send) =>
			{
				if (!Store.AreFriends(context.User.user_id, (int)send.user_id)) return Fail(STATUS_NOT_FRIEND, "友だちではありません。");
				Store.FriendNote(context.User.user_id, (int)send.user_id).note = send.note ?? "";
				Store.Save();
				return new FriendNoteUpdateExecuteReceive();
			});
		}

		/// <summary>
		/// The viewer's friends by when they became friends, with the viewer's memo and favourite;
		/// new_flag marks a friendship of the last day.
		/// </summary>
		UserData[] Friends(User viewer, bool oldestFirst)
		{
			int me = viewer.user_id;
			var pairs = Store.friends.Where(r => r.user_id == me || r.target_user_id == me);
			pairs = oldestFirst ? pairs.OrderBy(r => r.created) : pairs.OrderByDescending(r => r.created);
			var list = new List<UserData>();
			foreach (PairRecord pair in pairs)
			{
				User friend = Store.FindUser(pair.user_id == me ? pair.target_user_id : pair.user_id);
				if (friend == null) continue;
				UserData data = UserDataFor(friend, viewer);
				FriendNoteRecord note = Store.FriendNote(me, friend.user_id);
				data.note = note.note;
				data.favorite_flag = note.favorite_flag;
				data.new_flag = Now - pair.created < 86400 ? 1u : 0u;
				list.Add(data);
			}
			return list.ToArray();
		}

		FriendRequestData[] Requests(User viewer, bool sent)
		{
			int me = viewer.user_id;
			return Store.friend_requests.Where(r => sent ? r.user_id == me : r.target_user_id == me).OrderByDescending(r => r.created)
				.Select(r => new { r, user = Store.FindUser(sent ? r.target_user_id : r.user_id) }).Where(x => x.user != null)
				.Select(x => new FriendRequestData { user_data = UserDataFor(x.user, viewer), request_comment = x.r.text, created = x.r.created, new_flag = Now - x.r.created < 86400 ? 1u : 0u })
				.ToArray();
		}
	}
}
