/*
 * Part of the game-server stand-in: the fox's omikuji (one draw a day; each result has its coins
 * and words) and the calorie checker (a search finds a food of the seed's list by name, the first
 * find of a day earns coins; a find can be kept as a memo, listed newest first by pages, deleted).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;

namespace GameServer
{
	public class OmikujiResult
	{
		public uint result_id;
		public int coin;
		public string speech;
	}

	public class OmikujiDraw
	{
		public int user_id;
		public string date_id;
		public uint result_id;
	}

	public class DietFood
	{
		public string name;
		public uint calorie;
		public string text;
	}

	public class DietRecord
	{
		public int user_id;
		public string id;
		public string diet_name;
		public uint calorie;
		public string text;
		public uint created;
		public bool memo;
	}

	public partial class Store
	{
		public NpcData omikuji_npc;
		public List<OmikujiResult> omikuji_results = new List<OmikujiResult>();
		public List<OmikujiDraw> omikuji_draws = new List<OmikujiDraw>();
		public NpcData diet_npc;
		public int diet_search_coin;
		public List<DietFood> diet_foods = new List<DietFood>();
		public List<DietRecord> diet_records = new List<DietRecord>();
	}

	public partial class Server
	{
		const int STATUS_DRAWN = 401;
		readonly Random _omikujiRandom = new Random();

		void AddOmikujiDietRoutes()
		{
			On<OmikujiGetSend>("omikuji/get", (context, send) =>
			{
				OmikujiDraw draw = TodaysDraw(context.User.user_id);
				return new OmikujiGetReceive { npc_data = Store.omikuji_npc, omikuji_data = new OmikujiData { result_id = draw != null ? draw.result_id : 0, date_id = DateId(DateTime.Today) }, speech = "" };
			});

			On<OmikujiDrawExecuteSend>("omikuji_draw/execute", (context, send) =>
			{
				int userId = context.User.user_id;
				if (TodaysDraw(userId) != null) return Fail(STATUS_DRAWN, "おみくじは1日1回です。");
				OmikujiResult result = Store.omikuji_results[_omikujiRandom.Next(Store.omikuji_results.Count)];
				Store.omikuji_draws.Add(new OmikujiDraw { user_id = userId, date_id = DateId(DateTime.Today), result_id = result.result_id });
				Store.WalletOf(userId).coin_count += result.coin;
				Store.Save();
				return new OmikujiDrawExecuteReceive
				{
					omikuji_data = new OmikujiData { result_id = result.result_id, date_id = DateId(DateTime.Today) },
					speech = result.speech,
					coin_gain_data = result.coin > 0 ? new CoinGainData { gain_count = (uint)result.coin } : null,
				};
			});

			On<DietGetNpcSend>("diet/get_npc", (context, send) => new DietGetNpcReceive { npc_data = Store.diet_npc });

			On<DietSearchExecuteSend>("diet_search/execute", (context, send) =>
			{
				int userId = context.User.user_id;
				string keyword = send.keyword ?? "";
				DietFood food = Store.diet_foods.Find(f => keyword.Length > 0 && (f.name.Contains(keyword) || keyword.Contains(f.name)));
				if (food == null) return new DietSearchExecuteReceive { resolve_flag = 0 };
				uint now = (uint)DateTimeOffset.Now.ToUnixTimeSeconds();
				uint today = (uint)new DateTimeOffset(DateTime.Today).ToUnixTimeSeconds();
				bool first = !Store.diet_records.Any(r => r.user_id == userId && r.created >= today);
				var record = new DietRecord { user_id = userId, id = (Store.diet_records.Count + 1).ToString("D8"), diet_name = food.name, calorie = food.calorie, text = food.text, created = now };
				Store.diet_records.Add(record);
				if (first) Store.WalletOf(userId).coin_count += Store.diet_search_coin;
				Store.Save();
				return new DietSearchExecuteReceive
				{
					resolve_flag = 1, history_id = record.id, calorie = record.calorie, diet_name = record.diet_name, text = record.text,
					coin_gain_data = first && Store.diet_search_coin > 0 ? new CoinGainData { gain_count = (uint)Store.diet_search_coin } : null,
				};
			});

			On<DietMemoAddExecuteSend>("diet_memo_add/execute", (context, send) =>
			{
				DietRecord record = Store.diet_records.Find(r => r.user_id == context.User.user_id && r.id == send.history_id);
				if (record == null) return Fail(STATUS_NOT_FOUND, "記録が見つかりません。");
				record.memo = true;
				Store.Save();
				return new DietMemoAddExecuteReceive();
			});

			On<DietMemoDeleteExecuteSend>("diet_memo_delete/execute", (context, send) =>
			{
				DietRecord record = Store.diet_records.Find(r => r.user_id == context.User.user_id && r.id == send.diet_memo_id && r.memo);
				if (record == null) return Fail(STATUS_NOT_FOUND, "メモが見つかりません。");
				record.memo = false;
				Store.Save();
				return new DietMemoDeleteExecuteReceive();
			});

			On<DietGetListSend>("diet/get_list", (context, send) => new DietGetListReceive
			{
				diet_memo_list = Store.diet_records.Where(r => r.user_id == context.User.user_id && r.memo).OrderByDescending(r => r.created).ThenByDescending(r => r.id)
					.Skip((int)send.from).Take((int)send.count)
					.Select(r => new DietMemoData { diet_memo_id = r.id, calorie = r.calorie, diet_name = r.diet_name, text = r.text, created = r.created }).ToArray(),
			});
		}

		OmikujiDraw TodaysDraw(int userId)
		{
			string today = DateId(DateTime.Today);
			return Store.omikuji_draws.Find(d => d.user_id == userId && d.date_id == today);
		}
	}
}
