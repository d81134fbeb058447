/*
 * Part of the game-server stand-in: the garden events EventDig shows. A score event (type 1)
 * gives the rewards of the score quests the player's score reaches; a synthesis event (type 2)
 * turns crops into items and exchanges crops for items. Each player's crops, score and received
 * quests are kept per event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;

namespace GameServer
{
	public class EventQuestRecord
	{
		public EventQuestData quest;
		public RewardItemData reward;
	}

	public class GardenEvent
	{
		public string event_id;
		public uint event_type;
		public uint event_status;
		public uint bundle_version;
		/// <summary>The crops, with the count each player starts with.</summary>
		public List<EventCropData> crops = new List<EventCropData>();
		public List<EventQuestRecord> quests = new List<EventQuestRecord>();
		public List<EventCropSynthesisData> syntheses = new List<EventCropSynthesisData>();
		/// <summary>The extra item a synthesis gives on a miracle.</summary>
		public List<ItemData> miracle_items = new List<ItemData>();
		public List<EventCropExchangeData> exchanges = new List<EventCropExchangeData>();
	}

	public class EventProgress
	{
		public int user_id;
		public string event_id;
		public uint score;
		public List<EventCropData> crops = new List<EventCropData>();
		public List<string> received_quest_ids = new List<string>();
		public int synthesis_count;
	}

	public partial class Store
	{
		public List<GardenEvent> events = new List<GardenEvent>();
		public List<EventProgress> event_progress = new List<EventProgress>();

		/// <summary>
		/// The event of that id; with no id, the running event listed last.
		/// </summary>
		public GardenEvent EventOf(string eventId)
		{
			return string.IsNullOrEmpty(eventId) ? events.LastOrDefault(e => e.event_status == 1) : events.Find(e => e.event_id == eventId);
		}

		public EventProgress EventProgressOf(int userId, GardenEvent ev)
		{
			EventProgress progress = event_progress.Find(p => p.user_id == userId && p.event_id == ev.event_id);
			if (progress == null)
			{
				progress = new EventProgress { user_id = userId, event_id = ev.event_id };
				progress.crops = ev.crops.Select(c => new EventCropData { event_crop_id = c.event_crop_id, name = c.name, count = c.count }).ToList();
				event_progress.Add(progress);
			}
			return progress;
		}
	}

	public partial class Server
	{
		const int STATUS_NO_EVENT = 301;
		const int STATUS_TOO_FEW_CROPS = 302;
		const int STATUS_NOT_ACHIEVED = 303;
		const uint ITEM_TYPE_STAR = 17;

		/// <summary>
		/// Bundles whose asset names the code lists: the event sound effects, the avatar's effects, emoticons and motion props.
		/// </summary>
		public static readonly Dictionary<string, string[]> BundleAssets = new Dictionary<string, string[]>
		{
			{ "assetbundle/ja/android/event/v1/eventse", new[] { "eventse_1.wav", "eventse_2.wav", "eventse_3.wav", "eventse_4.wav" } },
			{ "assetbundle/ja/android/avatar/v1/avatar_effect", Enumerable.Range(1, 11).Select(i => "ef_" + i.ToString("00") + ".pvr").ToArray() },
			{ "assetbundle/ja/android/avatar/v1/avatar_emoticon", Enumerable.Range(1, 5).Select(i => "em_" + i.ToString("00") + ".pvr").ToArray() },
			// the props some motions hold ("ANGLE_PART_FRAME": angle 0 front, 1 side; the bath's g08d has no side)
			{ "assetbundle/ja/android/avatar/v1/avatar_motion_item", new[] { "d08d_015", "d09d_026", "d09d_030", "d09d_035", "n08d_015", "n09d_025" }
				.SelectMany(n => new[] { "0_" + n + ".pvr", "1_" + n + ".pvr" }).Concat(new[] { "0_g08d_024.pvr" }).ToArray() },
		};

		void AddEventRoutes()
		{
			On<EventGetSend>("event/get", (context, send) =>
			{
				GardenEvent ev = Store.EventOf(send.event_id);
				if (ev == null) return Fail(STATUS_NO_EVENT, "イベントが見つかりません。");
				EventProgress progress = Store.EventProgressOf(context.User.user_id, ev);
				return new EventGetReceive
				{
					event_data = new EventDetailData
					{
						event_id = ev.event_id, event_type = ev.event_type, event_status = ev.event_status,
						bundle_version = ev.bundle_version, participation_flag = 1,
						event_crop_list = progress.crops.ToArray(),
						event_quest_list = ev.quests.Select(q => QuestStateOf(q.quest, progress)).ToArray(),
						event_crop_synthesis_list = ev.syntheses.ToArray(),
						event_crop_exchange_list = ev.exchanges.ToArray(),
					},
					// the trade house's star pieces and grains
					trade_coin_list = new[] { STAR_PIECE, STAR_GRAIN }.Select(id => new TradeCoinData { trade_coin_id = id, count = (uint)Store.TradeCoinOf(context.User.user_id, id).count }).ToArray(),
				};
			});

			On<EventQuestRewardReceiveExecuteSend>("event_quest_reward_receive/execute", (context, send) =>
			{
				var rewards = new List<RewardItemData>();
				foreach (string key in send.quest_key_list ?? new string[0])
				{
					GardenEvent ev = Store.events.Find(e => e.quests.Any(q => q.quest.quest_id == key));
					if (ev == null) return Fail(STATUS_NO_EVENT, "クエストが見つかりません。");
					EventProgress progress = Store.EventProgressOf(context.User.user_id, ev);
					EventQuestRecord record = ev.quests.Find(q => q.quest.quest_id == key);
					if (progress.score < record.quest.clear_score || progress.received_quest_ids.Contains(key)) return Fail(STATUS_NOT_ACHIEVED, "受け取れる報酬がありません。");
					progress.received_quest_ids.Add(key);
					GiveReward(context.User.user_id, record.reward);
					rewards.Add(record.reward);
				}
				Store.Save();
				return new EventQuestRewardReceiveExecuteReceive { reward_item_list = rewards.ToArray() };
			});

			On<EventCropSynthesisExecuteSend>("event_crop_synthesis/execute", (context, send) =>
			{
				GardenEvent ev = Store.EventOf(send.event_id);
				EventCropSynthesisData line = ev?.syntheses.Find(s => s.synthesis_id == send.synthesis_id);
				if (line == null) return Fail(STATUS_NO_EVENT, "合成できません。");
				EventProgress progress = Store.EventProgressOf(context.User.user_id, ev);
				if (!Spend(progress, line.event_crop_id, line.count)) return Fail(STATUS_TOO_FEW_CROPS, "作物が足りません。");
				var items = new List<ItemData>(line.normal_item_list);
				int index = ev.syntheses.IndexOf(line);
				if (index < ev.miracle_items.Count && new Random(context.User.user_id * 1000 + progress.synthesis_count).Next(100) < line.miracle_rate)
				{
					items.Insert(0, ev.miracle_items[index]);
				}
				progress.synthesis_count++;
				foreach (ItemData item in items) GiveItem(context.User.user_id, item);
				Store.Save();
				return new EventCropSynthesisExecuteReceive { item_list = items.ToArray() };
			});

			On<EventCropExchangeExecuteSend>("event_crop_exchange/execute", (context, send) =>
			{
				GardenEvent ev = Store.EventOf(send.event_id);
				EventCropExchangeData line = ev?.exchanges.Find(x => x.exchange_id == send.exchange_id);
				if (line == null) return Fail(STATUS_NO_EVENT, "交換できません。");
				EventProgress progress = Store.EventProgressOf(context.User.user_id, ev);
				if (!Spend(progress, line.event_crop_id, line.count)) return Fail(STATUS_TOO_FEW_CROPS, "作物が足りません。");
				foreach (ItemData item in line.exchange_item_list) GiveItem(context.User.user_id, item);
				Store.Save();
				return new EventCropExchangeExecuteReceive();
			});
		}

		static EventQuestData QuestStateOf(EventQuestData quest, EventProgress progress)
		{
			return new EventQuestData
			{
				quest_id = quest.quest_id, quest_type = quest.quest_type, clear_score = quest.clear_score, score = progress.score,
				achieve_flag = progress.score >= quest.clear_score ? 1u : 0u,
				receive_flag = progress.received_quest_ids.Contains(quest.quest_id) ? 1u : 0u,
			};
		}

		static bool Spend(EventProgress progress, string cropId, uint count)
		{
			EventCropData crop = progress.crops.Find(c => c.event_crop_id == cropId);
			if (crop == null || crop.count < count) return false;
			crop.count -= count;
			return true;
		}

		/// <summary>
		/// Star grains are the trade house's grain coin, gems and coins go into the wallet, other
		/// items to the player's items.
		/// </summary>
		void GiveItem(int userId, ItemData item)
		{
			if (item.type == ITEM_TYPE_STAR) Store.TradeCoinOf(userId, STAR_GRAIN).count += (int)item.count;
			else if (item.type == ITEM_TYPE_GEM || item.type == ITEM_TYPE_COIN) Give(Store.WalletOf(userId), item);
			else Store.GiveItem(userId, item);
		}

		void GiveReward(int userId, RewardItemData reward)
		{
			GiveItem(userId, new ItemData { item_id = reward.item_id, type = reward.type, count = reward.count });
		}
	}
}
