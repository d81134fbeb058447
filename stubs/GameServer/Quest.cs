/*
 * Part of the game-server stand-in: the quest board. Each quest has a clear score and a reward;
 * a player's score on it is kept per quest key (quest_id, or quest_id.date_id for a daily quest,
 * whose date_id is today). A quest is open until its score reaches the clear score, then its
 * reward waits (30 days from when it was first listed as achieved) until received.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;

namespace GameServer
{
	public class QuestRecord
	{
		public string quest_id;
		public bool daily;
		public string name;
		public string description;
		public string link;
		public NpcData npc_data;
		public uint clear_score;
		public RewardItemData reward;
	}

	public class QuestProgress
	{
		public int user_id;
		public string quest_key;
		public uint score;
		public long achieved_at;
		public bool received;
	}

	public partial class Store
	{
		public List<QuestRecord> quests = new List<QuestRecord>();
		public List<QuestProgress> quest_progress = new List<QuestProgress>();
	}

	public partial class Server
	{
		const int QUEST_RECEIVE_DAYS = 30;

		void AddQuestRoutes()
		{
			On<QuestGetOpenListSend>("quest/get_open_list", (context, send) =>
			{
				List<QuestData> list = QuestsOf(context.User.user_id, q => q.achieve_flag == 0);
				return new QuestGetOpenListReceive { total_count = (uint)list.Count, quest_list = Page(list, send.from, send.count) };
			});
			On<QuestGetAchievedListSend>("quest/get_achieved_list", (context, send) =>
			{
				List<QuestData> list = QuestsOf(context.User.user_id, q => q.achieve_flag == 1 && q.receive_flag == 0);
				return new QuestGetAchievedListReceive { total_count = (uint)list.Count, quest_list = Page(list, send.from, send.count) };
			});
			On<QuestGetReceivedListSend>("quest/get_received_list", (context, send) =>
			{
				List<QuestData> list = QuestsOf(context.User.user_id, q => q.receive_flag == 1);
				return new QuestGetReceivedListReceive { total_count = (uint)list.Count, quest_list = Page(list, send.from, send.count) };
			});

			On<QuestRewardReceiveExecuteSend>("quest_reward_receive/execute", (context, send) =>
			{
				int userId = context.User.user_id;
				var rewards = new List<RewardItemData>();
				foreach (string key in send.quest_key_list ?? new string[0])
				{
					QuestRecord record = Store.quests.Find(q => KeyOf(q) == key);
					QuestProgress progress = Store.quest_progress.Find(p => p.user_id == userId && p.quest_key == key);
					if (record == null || progress == null || progress.score < record.clear_score || progress.received)
					{
						return Fail(STATUS_NOT_ACHIEVED, "受け取れる報酬がありません。");
					}
					progress.received = true;
					GiveReward(userId, record.reward);
					rewards.Add(record.reward);
				}
				Store.Save();
				return new QuestRewardReceiveExecuteReceive { reward_item_list = rewards.ToArray() };
			});
		}

		static string KeyOf(QuestRecord record)
		{
			return record.daily ? record.quest_id + "." + DateTime.Now.ToString("yyyyMMdd") : record.quest_id;
		}

		/// <summary>
		/// The user's quests as the board shows them, in the store's order, those the filter keeps.
		/// </summary>
		List<QuestData> QuestsOf(int userId, Func<QuestData, bool> keep)
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			var list = new List<QuestData>();
			foreach (QuestRecord record in Store.quests)
			{
				string key = KeyOf(record);
				QuestProgress progress = Store.quest_progress.Find(p => p.user_id == userId && p.quest_key == key);
				uint score = progress != null ? Math.Min(progress.score, record.clear_score) : 0;
				bool achieved = score >= record.clear_score;
				if (achieved && progress.achieved_at == 0) progress.achieved_at = now;
				int daysLeft = achieved ? QUEST_RECEIVE_DAYS - 1 - (int)((now - progress.achieved_at) / 86400) : 0;
				if (achieved && !progress.received && daysLeft < 0) continue;
				list.Add(new QuestData
				{
					quest_id = record.quest_id, date_id = record.daily ? key.Substring(record.quest_id.Length + 1) : "",
					name = record.name, description = record.description, link = record.link, npc_data = record.npc_data,
					score = score, clear_score = record.clear_score,
					item_type = record.reward.type, item_count = record.reward.count, item_name = record.reward.name,
					reward_item_list = new[] { record.reward },
					achieve_flag = achieved ? 1u : 0u, receive_flag = progress != null && progress.received ? 1u : 0u,
					receive_limit_day = (uint)Math.Max(daysLeft, 0),
				});
			}
			Store.Save();
			return list.Where(keep).ToList();
		}

		static QuestData[] Page(List<QuestData> list, uint from, uint count)
		{
			return list.Skip((int)from).Take((int)count).ToArray();
		}
	}
}
