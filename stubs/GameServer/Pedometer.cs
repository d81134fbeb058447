/*
 * Part of the game-server stand-in: the pedometer. The client reports each day's steps; every
 * 1000 steps of a day earn 10 coins (once), and a day before today is then fixed. A walking event
 * runs from start_days_ago days back for a number of days; its rewards go out when its days whose
 * steps pass the goal (the first reward's step count) reach a reward's day count.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Data;

namespace GameServer
{
	public class StepDay
	{
		public int user_id;
		public string date_id;
		public int step_count;
		public int coin_count;
	}

	public class WalkEvent
	{
		public string event_id;
		public int start_days_ago;
		public int days;
		public List<RewardData> rewards = new List<RewardData>();
		public List<RewardItemData> reward_items = new List<RewardItemData>();
		public List<int> rewarded_user_ids = new List<int>();
	}

	public partial class Store
	{
		public List<StepDay> step_days = new List<StepDay>();
		public List<WalkEvent> walk_events = new List<WalkEvent>();
	}

	public partial class Server
	{
		const int STEPS_PER_COIN_REWARD = 1000;
		const int COINS_PER_REWARD = 10;

		void AddPedometerRoutes()
		{
			On<PedometerGetStatusSend>("pedometer/get_status", (context, send) => StatusOf(context.User.user_id));

			On<PedometerStepCountUpdateExecuteSend>("pedometer_step_count_update/execute", (context, send) =>
			{
				int userId = context.User.user_id;
				int gain = 0;
				var items = new List<RewardItemData>();
				foreach (UpdateData update in send.update_list ?? new UpdateData[0])
				{
					StepDay day = DayOf(userId, update.date_id);
					if (day == null || update.step_count <= day.step_count) continue;
					int coins = ((int)update.step_count / STEPS_PER_COIN_REWARD) * COINS_PER_REWARD - day.coin_count;
					day.step_count = (int)update.step_count;
					day.coin_count += coins;
					gain += coins;
				}
				Store.WalletOf(userId).coin_count += gain;
				WalkEvent ev = RunningWalkEvent();
				if (ev != null)
				{
					int days = EventDays(ev, userId);
					for (int i = 0; i < ev.rewards.Count; i++)
					{
						if (days < ev.rewards[i].day_count || ev.rewarded_user_ids.Contains(userId * 100 + i)) continue;
						ev.rewarded_user_ids.Add(userId * 100 + i);
						items.Add(ev.reward_items[i]);
						if (ev.reward_items[i].type == ITEM_TYPE_COIN) Store.WalletOf(userId).coin_count += (int)ev.reward_items[i].count;
						if (ev.reward_items[i].type == ITEM_TYPE_GEM) Store.WalletOf(userId).free_gem_count += (int)ev.reward_items[i].count;
					}
				}
				Store.Save();
				return new PedometerStepCountUpdateExecuteReceive
				{
					reward_item_list = items.Count > 0 ? items.ToArray() : null,
					coin_gain_data = new CoinGainData { gain_count = (uint)gain },
				};
			});

			On<PedometerGetHistorySend>("pedometer/get_history", (context, send) =>
			{
				DateTime start, end;
				if (!DateTime.TryParseExact(send.date_id, send.date_id != null && send.date_id.Length == 6 ? "yyyyMM" : "yyyyMMdd",
					CultureInfo.InvariantCulture, DateTimeStyles.None, out start))
				{
					return Fail(STATUS_NOT_FOUND, "日付が正しくありません。");
				}
				end = new DateTime(start.Year, start.Month, 1).AddMonths(1).AddDays(-1);
				var list = new List<DailyData>();
				for (DateTime d = end < DateTime.Today ? end : DateTime.Today; d >= start; d = d.AddDays(-1))
				{
					StepDay day = Store.step_days.Find(s => s.user_id == context.User.user_id && s.date_id == DateId(d));
					list.Add(new DailyData { date_id = DateId(d), step_count = (uint)(day != null ? day.step_count : 0), coin_count = (uint)(day != null ? day.coin_count : 0) });
				}
				return new PedometerGetHistoryReceive { start_date_id = DateId(start), end_date_id = DateId(end), daily_list = list.ToArray() };
			});
		}

		static string DateId(DateTime date)
		{
			return date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The user's record of that day; null for a day that is not a date or lies ahead.
		/// </summary>
		StepDay DayOf(int userId, string dateId)
		{
			DateTime date;
			if (!DateTime.TryParseExact(dateId, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date) || date > DateTime.Today) return null;
			StepDay day = Store.step_days.Find(s => s.user_id == userId && s.date_id == dateId);
			if (day == null)
			{
				day = new StepDay { user_id = userId, date_id = dateId };
				Store.step_days.Add(day);
			}
			return day;
		}

		WalkEvent RunningWalkEvent()
		{
			return Store.walk_events.Find(e => e.start_days_ago >= 0 && e.days > e.start_days_ago);
		}

		/// <summary>
		/// The event's days with more steps than the goal, the first reward's step count, as the popup counts them.
		/// </summary>
		int EventDays(WalkEvent ev, int userId)
		{
			string from = DateId(DateTime.Today.AddDays(-ev.start_days_ago));
			uint goal = ev.rewards.Count > 0 ? ev.rewards[0].step_count : 0;
			return Store.step_days.Count(s => s.user_id == userId && string.CompareOrdinal(s.date_id, from) >= 0 && s.step_count > goal);
		}

		PedometerGetStatusReceive StatusOf(int userId)
		{
			string today = DateId(DateTime.Today);
			List<StepDay> days = Store.step_days.Where(s => s.user_id == userId).OrderBy(s => s.date_id).ToList();
			StepDay todays = days.Find(s => s.date_id == today);
			List<StepDay> fixedDays = days.Where(s => string.CompareOrdinal(s.date_id, today) < 0).ToList();
			int steps = todays != null ? todays.step_count : 0;
			var status = new PedometerGetStatusReceive
			{
				latest_report_step_count = (uint)steps,
				first_fix_date_id = fixedDays.Count > 0 ? fixedDays[0].date_id : DateId(DateTime.Today.AddDays(-1)),
				latest_fix_date_id = fixedDays.Count > 0 ? fixedDays[fixedDays.Count - 1].date_id : DateId(DateTime.Today.AddDays(-1)),
				next_reward_step_count = (uint)((steps / STEPS_PER_COIN_REWARD + 1) * STEPS_PER_COIN_REWARD),
				event_data = new EventData { event_id = "", reward_list = new RewardData[0] },
			};
			WalkEvent ev = RunningWalkEvent();
			if (ev != null)
			{
				int eventDays = EventDays(ev, userId);
				DateTime start = DateTime.Today.AddDays(-ev.start_days_ago);
				status.event_data = new EventData
				{
					event_id = ev.event_id,
					event_status = 1,
					bundle_version = 1,
					start_date = (uint)new DateTimeOffset(start).ToUnixTimeSeconds(),
					end_date = (uint)new DateTimeOffset(start.AddDays(ev.days)).ToUnixTimeSeconds() - 1,
					reward_list = ev.rewards.Select((r, i) => new RewardData
					{
						step_count = r.step_count, day_count = r.day_count, item_type = ev.reward_items[i].type, item_id = ev.reward_items[i].item_id,
						item_name = ev.reward_items[i].name, item_count = ev.reward_items[i].count, bundle_version = 1,
						achieve_flag = eventDays >= r.day_count ? 1u : 0u,
					}).ToArray(),
				};
			}
			return status;
		}
	}
}
