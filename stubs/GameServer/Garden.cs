/*
 * Part of the game-server stand-in: the garden. Its animals (NPCs) with each player's hearts and
 * level-up rewards, the garden side of the running event (draws on the beach, the crop harvest at
 * the tree every few hours, the instant harvest paid with gems), and the watering histories, read
 * from the watering records garden_water/execute keeps (Store.waters).
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Data;

namespace GameServer
{
	public class GardenNpc
	{
		public NpcData npc;
		public List<SpeechData> speeches = new List<SpeechData>();
		/// <summary>The reward of each heart level (100 points a level), in order.</summary>
		public List<RewardItemData> rewards = new List<RewardItemData>();
		public string reward_speech;
	}

	public class NpcRelation
	{
		public int user_id;
		public string npc_id;
		public uint point;
		public int received_count;
	}

	public class GardenEventState
	{
		public int user_id;
		public string event_id;
		public uint harvested_at;
		public int draws_used;
	}

	public partial class Store
	{
		public List<GardenNpc> garden_npcs = new List<GardenNpc>();
		public List<NpcRelation> npc_relations = new List<NpcRelation>();
		public List<GardenEventState> garden_event_states = new List<GardenEventState>();
		/// <summary>The animal that walks in the garden during an event, the beach draws' prizes.</summary>
		public NpcData garden_event_npc;
		public List<WinItemData> garden_gacha_items = new List<WinItemData>();
	}

	public partial class Server
	{
		const int GARDEN_DRAWS = 3, HARVEST_SECONDS = 4 * 3600, PAID_HARVEST_PRICE = 30, PAID_HARVEST_STARS = 5, STATUS_NOT_YET = 304;

		void AddGardenRoutes()
		{
			On<EventGetListSend>("event/get_list", (context, send) => new EventGetListReceive
			{
				event_list = Store.events.AsEnumerable().Reverse().Skip((int)send.from).Take((int)send.count)
					.Select(e => new EventDetailData { event_id = e.event_id, event_type = e.event_type, event_status = e.event_status, bundle_version = e.bundle_version }).ToArray(),
			});

			On<GardenGetSend>("garden/get", (context, send) =>
			{
				int target = (int)send.user_id;
				if (Store.FindUser(target) == null) return Fail(STATUS_NO_USER, "ユーザーが見つかりません。");
				if (Store.Has(Store.blocks, target, context.User.user_id)) return Fail(StaticManager.WWW_STATUS_BLOCKLIST, "このユーザーのお庭には行けません。");
				return new GardenGetReceive { water_flag = WateredToday(context.User.user_id, target) ? 1u : 0u };
			});

			On<NpcGetListSend>("npc/get_list", (context, send) => new NpcGetListReceive { npc_list = Store.garden_npcs.Select(n => NpcFor(n, context.User.user_id)).ToArray() });

			On<NpcGetSend>("npc/get", (context, send) =>
			{
				GardenNpc npc = Store.garden_npcs.Find(n => n.npc.npc_id == send.npc_id);
				if (npc == null) return Fail(STATUS_NO_USER, "どうぶつが見つかりません。");
				return new NpcGetReceive { npc_data = NpcFor(npc, context.User.user_id), speech_list = npc.speeches.ToArray() };
			});

			On<NpcRewardReceiveExecuteSend>("npc_reward_receive/execute", (context, send) =>
			{
				GardenNpc npc = Store.garden_npcs.Find(n => n.npc.npc_id == send.npc_id);
				if (npc == null || NpcFor(npc, context.User.user_id).levelup_flag != 1) return Fail(STATUS_NOT_ACHIEVED, "受け取れる報酬がありません。");
				NpcRelation relation = RelationOf(context.User.user_id, npc.npc.npc_id);
				RewardItemData reward = npc.rewards[relation.received_count++];
				GiveReward(context.User.user_id, reward);
				Store.Save();
				return new NpcRewardReceiveExecuteReceive { reward_item_data = reward, speech = npc.reward_speech };
			});

			On<EventGetGardenSend>("event/get_garden", (context, send) =>
			{
				GardenEvent ev = Store.EventOf(send.event_id);
				if (ev == null) return Fail(STATUS_NO_EVENT, "イベントが見つかりません。");
				GardenEventState state = GardenStateOf(context.User.user_id, ev);
				uint wait = SecondsToHarvest(state);
				return new EventGetGardenReceive
				{
					remain_count = ev.event_type == 1 ? (uint)(GARDEN_DRAWS - state.draws_used) : (wait == 0 ? 1u : 0u),
					paid_harvest_price = PAID_HARVEST_PRICE, second_to_harvest = wait, npc_data = Store.garden_event_npc,
					paid_harvest_bonus_item_list = new[] { new ItemData { type = ITEM_TYPE_STAR, item_id = "star", name = "星のつぶ", count = PAID_HARVEST_STARS } },
				};
			});

			On<EventGachaExecuteSend>("event_gacha/execute", (context, send) =>
			{
				GardenEvent ev = Store.EventOf(send.event_id);
				if (ev == null || ev.event_type != 1) return Fail(STATUS_NO_EVENT, "イベントが見つかりません。");
				GardenEventState state = GardenStateOf(context.User.user_id, ev);
				if (state.draws_used >= GARDEN_DRAWS || Store.garden_gacha_items.Count == 0) return Fail(STATUS_NOT_YET, "今日はもう引けません。");
				WinItemData win = Store.garden_gacha_items[state.draws_used++ % Store.garden_gacha_items.Count];
				GiveItem(context.User.user_id, new ItemData { item_id = win.item_id, type = win.type, count = win.count });
				Store.Save();
				return new EventGachaExecuteReceive { win_item_list = win };
			});

			On<EventCropHarvestExecuteSend>("event_crop_harvest/execute", (context, send) =>
			{
				GardenEvent ev = Store.EventOf(send.event_id);
				if (ev == null || ev.event_type != 2) return Fail(STATUS_NO_EVENT, "イベントが見つかりません。");
				GardenEventState state = GardenStateOf(context.User.user_id, ev);
				if (SecondsToHarvest(state) > 0) return Fail(STATUS_NOT_YET, "まだ収穫できません。");
				state.harvested_at = Now;
				ItemData[] crops = Harvest(context.User.user_id, ev, 1);
				Store.Save();
				return new EventCropHarvestExecuteReceive { item_list = crops };
			});

			On<EventCropHarvestPurchaseExecuteSend>("event_crop_harvest_purchase/execute", (context, send) =>
			{
				GardenEvent ev = Store.EventOf(send.event_id);
				if (ev == null || ev.event_type != 2) return Fail(STATUS_NO_EVENT, "イベントが見つかりません。");
				Wallet wallet = Store.WalletOf(context.User.user_id);
				if (wallet.paid_gem_count + wallet.free_gem_count < PAID_HARVEST_PRICE) return Fail(NOT_ENOUGH, "ジェムが足りません。");
				int fromFree = System.Math.Min(wallet.free_gem_count, PAID_HARVEST_PRICE);
				wallet.free_gem_count -= fromFree;
				wallet.paid_gem_count -= PAID_HARVEST_PRICE - fromFree;
				GardenStateOf(context.User.user_id, ev).harvested_at = Now;
				ItemData[] crops = Harvest(context.User.user_id, ev, 3);
				var bonus = new ItemData { type = ITEM_TYPE_STAR, item_id = "star", name = "星のつぶ", count = PAID_HARVEST_STARS };
				GiveItem(context.User.user_id, bonus);
				Store.Save();
				return new EventCropHarvestPurchaseExecuteReceive { item_list = crops, bonus_item_list = new[] { bonus }, wallet_data = WalletDataOf(wallet) };
			});

			// who watered me / whom I watered; the reply has the same shape for both
			On<GardenGetWaterReceivedListSend>("garden/get_water_received_list", (context, send) => WaterHistory(context.User, true, send.hide_interact_flag, send.from, send.count));
			On<GardenGetWaterListSend>("garden/get_water_list", (context, send) => WaterHistory(context.User, false, send.hide_interact_flag, send.from, send.count));
		}

		bool WateredToday(int userId, int targetUserId)
		{
			return Store.waters.Exists(r => r.user_id == userId && r.target_user_id == targetUserId && LocalDay(r.created) == WaterDay);
		}

		/// <summary>
		/// As the screen's help says: the past 7 days, at most 50 rows, and a row is mutual when the
		/// other one watered back on the same day.
		/// </summary>
		GardenGetWaterReceivedListReceive WaterHistory(User me, bool received, uint hideInteract, uint from, uint count)
		{
			var rows = Store.waters.Where(r => r.user_id != r.target_user_id && (received ? r.target_user_id == me.user_id : r.user_id == me.user_id) && WaterDay - LocalDay(r.created) < 7).OrderByDescending(r => r.created)
				.Select(r =>
				{
					User other = Store.FindUser(received ? r.user_id : r.target_user_id);
					return other == null ? null : new WaterHistoryData
					{
						user_id = (uint)other.user_id, user_data = UserDataFor(other, me), created = r.created, elapsed = Now - r.created,
						interact_flag = Store.waters.Exists(b => b.user_id == r.target_user_id && b.target_user_id == r.user_id && LocalDay(b.created) == LocalDay(r.created)) ? 1u : 0u,
						available_flag = WateredToday(me.user_id, other.user_id) ? 0u : 1u,
						new_flag = Now - r.created < 86400 ? 1u : 0u,
					};
				})
				.Where(d => d != null && (hideInteract == 0 || d.interact_flag == 0)).Take(50).ToList();
			return new GardenGetWaterReceivedListReceive { total_count = (uint)rows.Count, water_history_list = rows.Skip((int)from).Take((int)count).ToArray() };
		}

		NpcRelation RelationOf(int userId, string npcId)
		{
			NpcRelation relation = Store.npc_relations.Find(r => r.user_id == userId && r.npc_id == npcId);
			if (relation == null) Store.npc_relations.Add(relation = new NpcRelation { user_id = userId, npc_id = npcId });
			return relation;
		}

		/// <summary>
		/// The animal as this player sees it: its hearts, and levelup_flag 1 while a reached level's reward waits.
		/// </summary>
		NpcData NpcFor(GardenNpc npc, int userId)
		{
			NpcRelation relation = RelationOf(userId, npc.npc.npc_id);
			int level = (int)(relation.point / 100);
			NpcData data = npc.npc;
			return new NpcData
			{
				npc_id = data.npc_id, npc_branch_id = data.npc_branch_id, bundle_version = data.bundle_version, name = data.name, title = data.title,
				npc_role_type = data.npc_role_type, point = relation.point,
				levelup_flag = relation.received_count < level && relation.received_count < npc.rewards.Count ? 1u : 0u,
			};
		}

		GardenEventState GardenStateOf(int userId, GardenEvent ev)
		{
			GardenEventState state = Store.garden_event_states.Find(s => s.user_id == userId && s.event_id == ev.event_id);
			if (state == null) Store.garden_event_states.Add(state = new GardenEventState { user_id = userId, event_id = ev.event_id });
			return state;
		}

		static uint SecondsToHarvest(GardenEventState state)
		{
			long wait = (long)state.harvested_at + HARVEST_SECONDS - Now;
			return wait > 0 ? (uint)wait : 0u;
		}

		/// <summary>
		/// Each of the event's crops, times the yield, into the player's crops.
		/// </summary>
		ItemData[] Harvest(int userId, GardenEvent ev, uint times)
		{
			EventProgress progress = Store.EventProgressOf(userId, ev);
			return ev.crops.Select(c =>
			{
				progress.crops.Find(p => p.event_crop_id == c.event_crop_id).count += times;
				return new ItemData { item_id = c.event_crop_id, name = c.name, count = times };
			}).ToArray();
		}
	}
}
