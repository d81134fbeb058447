/*
 * Part of the game-server stand-in: the menus' state, the random-visit preference and the visits
 * the footer asks for (random visit, friend cruise, watering cruise) among the store's users.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Data;

namespace GameServer
{
	public class UserOptions
	{
		public int user_id;
		public Dictionary<string, int> flags = new Dictionary<string, int>();
		public int last_friend_cruise_id;
		public int last_watering_cruise_id;
	}

	public partial class Store
	{
		/// <summary>
		/// The menus' state every player is shown (banners, events, notices, quests, badges).
		/// </summary>
		public MenuGetGlobalStateReceive menu_state = new MenuGetGlobalStateReceive();
		public List<UserOptions> user_options = new List<UserOptions>();

		public UserOptions OptionsOf(int userId)
		{
			UserOptions options = user_options.Find(o => o.user_id == userId);
			if (options == null)
			{
				options = new UserOptions { user_id = userId };
				user_options.Add(options);
			}
			return options;
		}
	}

	public partial class Server
	{
		void AddMenuRoutes()
		{
			On<MenuGetGlobalStateSend>("menu/get_global_state", (context, send) =>
			{
				// The notices running now, for the "N" badge.
				Store.menu_state.info_state = new InfoState { info_id_list = RunningInfos().Select(i => i.info_id).ToArray() };
				return Store.menu_state;
			});

			On<Dictionary<string, object>>("user_option_update/execute", (context, send) =>
			{
				UserOptions options = Store.OptionsOf(context.User.user_id);
				foreach (var pair in (Dictionary<string, object>)send["update_list"])
				{
					options.flags[pair.Key] = (int)(long)pair.Value;
				}
				Store.Save();
				return new UserOptionUpdateExecuteReceive();
			});

			On<UserGetRandomVisitSend>("user/get_random_visit", (context, send) =>
			{
				User me = context.User;
				List<User> others = Store.users.Where(u => u.user_id != me.user_id).ToList();
				if (others.Count == 0) return Fail(StaticManager.WWW_STATUS_ROOM_NOTFOUND, "訪問できるお部屋がありません。");
				UserOptions mine = Store.OptionsOf(me.user_id);
				int prefer = Flag(mine, "prefer_close_start_flag", 0);
				// Rooms whose owner allows random visits; with the preference, those who started
				// nearest the player (closest user ids) come first.
				List<User> open = others.Where(u => Flag(Store.OptionsOf(u.user_id), "allow_random_visit_flag", 1) != 0)
					.OrderBy(u => prefer != 0 ? System.Math.Abs(u.user_id - me.user_id) : _random.Next()).ToList();
				return new UserGetRandomVisitReceive
				{
					initial_use_flag = mine.flags.ContainsKey("prefer_close_start_flag") ? 0u : 1u,
					prefer_close_start_flag = (uint)prefer,
					user_list = open.Select(u => UserDataFor(u, me)).ToArray(),
				};
			});

			On<CruiseGetNextFriendSend>("cruise/get_next_friend", (context, send) =>
			{
				UserOptions mine = Store.OptionsOf(context.User.user_id);
				User next = NextAfter(context.User, mine.last_friend_cruise_id);
				mine.last_friend_cruise_id = next != null ? next.user_id : 0;
				Store.Save();
				return new CruiseGetNextFriendReceive { user_data = next != null ? UserDataFor(next, context.User) : null };
			});

			On<CruiseGetNextWateringUserSend>("cruise/get_next_watering_user", (context, send) =>
			{
				UserOptions mine = Store.OptionsOf(context.User.user_id);
				User next = NextAfter(context.User, mine.last_watering_cruise_id);
				mine.last_watering_cruise_id = next != null ? next.user_id : 0;
				Store.Save();
				return new CruiseGetNextWateringUserReceive { user_data = next != null ? UserDataFor(next, context.User) : null };
			});
		}

		readonly System.Random _random = new System.Random();

		static int Flag(UserOptions options, string name, int otherwise)
		{
			int value;
			return options.flags.TryGetValue(name, out value) ? value : otherwise;
		}

		/// <summary>
		/// A cruise goes round the other users in user id order, one further each time.
		/// </summary>
		User NextAfter(User me, int lastId)
		{
			List<User> others = Store.users.Where(u => u.user_id != me.user_id).OrderBy(u => u.user_id).ToList();
			return others.FirstOrDefault(u => u.user_id > lastId) ?? others.FirstOrDefault();
		}
	}
}
