/*
 * Part of the game-server stand-in: the menus' state (the seed's banners, the rest from the
 * player's records), the random-visit preference and the visits the footer asks for (random
 * visit, friend cruise, watering cruise) among the users the player may meet.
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
		/// The banners every player is shown (push, gacha, campaign, the running and past events).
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
				int me = context.User.user_id;
				MenuGetGlobalStateReceive banners = Store.menu_state;
				RunningEventState running = banners.running_event_state;
				GardenEvent ev = Store.events.Find(e => e.event_id == running.event_id);
				EventProgress progress = Store.event_progress.Find(p => p.user_id == me && p.event_id == running.event_id) ?? new EventProgress();
				// the quests whose rewards wait, and the first still open (the one to do next)
				List<QuestData> quests = QuestsOf(me, q => q.receive_flag == 0);
				return new MenuGetGlobalStateReceive
				{
					push_state = banners.push_state, gacha_state = banners.gacha_state, campaign_state = banners.campaign_state, past_event_state = banners.past_event_state,
					// The notices running now, for the "N" badge.
					info_state = new InfoState { info_id_list = RunningInfos().Select(i => i.info_id).ToArray() },
					running_event_state = new RunningEventState
					{
						event_type = running.event_type, event_id = running.event_id, bundlename = running.bundlename, bundle_version = running.bundle_version,
						total_score = progress.score,
						achieved_quest_count = ev == null ? 0u : (uint)ev.quests.Select(q => QuestStateOf(q.quest, progress)).Count(q => q.achieve_flag == 1 && q.receive_flag == 0),
					},
					omikuji_state = new OmikujiState { omikuji_flag = TodaysDraw(me) != null ? 1u : 0u },
					quest_state = new QuestState
					{
						achieved_quest_count = (uint)quests.Count(q => q.achieve_flag == 1),
						open_quest_name = quests.Where(q => q.achieve_flag == 0).Select(q => q.name).FirstOrDefault() ?? "",
					},
					// requests received, messages to the player not read, others' square notes of the last day
					badge_state = new BadgeState
					{
						friend_request_count = (uint)Store.friend_requests.Count(r => r.target_user_id == me),
						talk_unread_count = (uint)Store.talk_messages.Count(m => m.target_user_id == me && !m.read),
						note_new_count = (uint)SquareNotes(n => n.user_id != me && Now - n.created < 86400).Count(),
					},
				};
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
				List<User> others = Others(me).ToList();
				if (others.Count == 0) return Fail(StaticManager.WWW_STATUS_ROOM_NOTFOUND, "訪問できるお部屋がありません。");
				UserOptions mine = Store.OptionsOf(me.user_id);
				int prefer = Flag(mine, "prefer_close_start_flag", 0);
				// Rooms whose owner allows random visits; with the preference, those who started
				// nearest the player (closest user ids) come first.
				List<User> open = others.Where(u => AllowsRandomVisit(u.user_id))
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
				User next = NextAfter(context.User, mine.last_friend_cruise_id, u => Store.AreFriends(u.user_id, context.User.user_id));
				mine.last_friend_cruise_id = next != null ? next.user_id : 0;
				Store.Save();
				return new CruiseGetNextFriendReceive { user_data = next != null ? UserDataFor(next, context.User) : null };
			});

			On<CruiseGetNextWateringUserSend>("cruise/get_next_watering_user", (context, send) =>
			{
				UserOptions mine = Store.OptionsOf(context.User.user_id);
				User next = NextAfter(context.User, mine.last_watering_cruise_id, u => !WateredToday(context.User.user_id, u.user_id));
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
		/// Whether the user's room takes random visitors: yes until the user turns it off (user/get
		/// reports the same).
		/// </summary>
		bool AllowsRandomVisit(int userId)
		{
			return Flag(Store.OptionsOf(userId), "allow_random_visit_flag", 1) != 0;
		}

		/// <summary>
		/// The other users the player may meet: none the player blocked or who blocked the player.
		/// </summary>
		IEnumerable<User> Others(User me)
		{
			return Store.users.Where(u => u.user_id != me.user_id && !Store.Has(Store.blocks, me.user_id, u.user_id) && !Store.Has(Store.blocks, u.user_id, me.user_id));
		}

		/// <summary>
		/// A cruise goes round the users it names in user id order, one further each time.
		/// </summary>
		User NextAfter(User me, int lastId, System.Func<User, bool> names)
		{
			List<User> others = Others(me).Where(names).OrderBy(u => u.user_id).ToList();
			return others.FirstOrDefault(u => u.user_id > lastId) ?? others.FirstOrDefault();
		}
	}
}
