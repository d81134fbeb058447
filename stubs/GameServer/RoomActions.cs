/*
 * Part of the game-server stand-in: what happens in a room — using furniture (system_event_report/execute:
 * the coins of an event, once a day each), the first dance (avatar_dance/execute) and a post of a
 * screenshot to an outside SNS (sns_post/execute).
 */
using System.Collections.Generic;
using System.Linq;
using Data;

namespace GameServer
{
	public class SystemEventRecord
	{
		public int user_id;
		public uint system_event_id;
		public uint day;
	}

	public partial class Store
	{
		public Dictionary<string, int> system_event_coins = new Dictionary<string, int>();
		public List<SystemEventRecord> system_events = new List<SystemEventRecord>();
		public List<int> dancers = new List<int>();
		public List<PairRecord> sns_posts = new List<PairRecord>();
	}

	public partial class Server
	{
		void AddRoomActionRoutes()
		{
			On<SystemEventReportExecuteSend>("system_event_report/execute", (context, send) =>
			{
				if (context.User == null) return Fail(STATUS_NO_SESSION, "ログインしてください。");
				int userId = context.User.user_id, coins;
				if (!Store.system_event_coins.TryGetValue(send.system_event_id.ToString(), out coins)
					|| Store.system_events.Exists(r => r.user_id == userId && r.system_event_id == send.system_event_id && r.day == WaterDay))
				{
					return new SystemEventReportExecuteReceive();
				}
				Store.system_events.Add(new SystemEventRecord { user_id = userId, system_event_id = send.system_event_id, day = WaterDay });
				Store.WalletOf(userId).coin_count += coins;
				Store.Save();
				return new SystemEventReportExecuteReceive { coin_gain_data = new CoinGainData { gain_count = (uint)coins } };
			});

			On<AvatarDanceExecuteSend>("avatar_dance/execute", (context, send) =>
			{
				if (context.User == null) return Fail(STATUS_NO_SESSION, "ログインしてください。");
				if (!Store.dancers.Contains(context.User.user_id)) Store.dancers.Add(context.User.user_id);
				Store.Save();
				return new AvatarDanceExecuteReceive();
			});

			On<SnsPostExecuteSend>("sns_post/execute", (context, send) =>
			{
				if (context.User == null) return Fail(STATUS_NO_SESSION, "ログインしてください。");
				Store.sns_posts.Add(new PairRecord { user_id = context.User.user_id, text = send.post_type.ToString(), created = Now });
				Store.Save();
				return new SnsPostExecuteReceive();
			});
		}
	}
}
