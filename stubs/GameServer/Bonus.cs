/*
 * Part of the game-server stand-in: login stamp cards (one stamp a day, its reward into the
 * wallet) and mandatory distributions (apologies whose present is given once to each player).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;

namespace GameServer
{
	public class StampCard
	{
		public string login_stamp_id;
		public int type;
		public string name;
		public List<ItemData> items = new List<ItemData>();
	}

	public class StampProgress
	{
		public int user_id;
		public string login_stamp_id;
		public int received_count;
		/// <summary>The local date (yyyyMMdd) of the last stamp.</summary>
		public int last_received_day;
	}

	public class MandatoryDist
	{
		public string mandatory_dist_id;
		public string filename;
		public string description;
		public ItemData item;
		public List<int> given_user_ids = new List<int>();
	}

	public partial class Store
	{
		public List<StampCard> login_stamps = new List<StampCard>();
		public List<StampProgress> stamp_progress = new List<StampProgress>();
		public List<MandatoryDist> mandatory_dists = new List<MandatoryDist>();
	}

	public partial class Server
	{
		const uint ITEM_TYPE_GEM = 3;
		const uint ITEM_TYPE_COIN = 4;

		void AddBonusRoutes()
		{
			On<LoginStampGetListSend>("login_stamp/get_list", (context, send) =>
				new LoginStampGetListReceive { login_stamp_list = Store.login_stamps.Select(c => StampDataOf(c, context.User)).ToArray() });

			On<LoginStampGetSend>("login_stamp/get", (context, send) =>
			{
				StampCard card = Store.login_stamps.Find(c => c.login_stamp_id == send.login_stamp_id);
				if (card == null) return Fail(STATUS_NOT_FOUND, "ログインスタンプが見つかりません。");
				return new LoginStampGetReceive { login_stamp_data = StampDataOf(card, context.User) };
			});

			On<LoginStampReceiveExecuteSend>("login_stamp_receive/execute", (context, send) =>
			{
				Wallet wallet = Store.WalletOf(context.User.user_id);
				foreach (StampCard card in Store.login_stamps.Where(c => string.IsNullOrEmpty(send.login_stamp_id) || c.login_stamp_id == send.login_stamp_id))
				{
					StampProgress progress = ProgressOf(card, context.User);
					if (!CanReceive(card, progress)) continue;
					Give(wallet, card.items[progress.received_count]);
					PassbookGift(wallet.user_id, card.items[progress.received_count], card.name);
					progress.received_count++;
					progress.last_received_day = Today();
				}
				Store.Save();
				return new LoginStampReceiveExecuteReceive
				{
					login_stamp_list = Store.login_stamps.Select(c => StampDataOf(c, context.User)).ToArray(),
					wallet_data = WalletDataOf(wallet),
				};
			});

			On<MandatoryDistGetListSend>("mandatory_dist/get_list", (context, send) =>
			{
				int userId = context.User.user_id;
				List<MandatoryDist> due = Store.mandatory_dists.Where(d => !d.given_user_ids.Contains(userId)).ToList();
				foreach (MandatoryDist dist in due)
				{
					Give(Store.WalletOf(userId), dist.item);
					PassbookGift(userId, dist.item, dist.description);
					if (dist.item.type != ITEM_TYPE_GEM && dist.item.type != ITEM_TYPE_COIN) Store.GiveItem(userId, dist.item);
					dist.given_user_ids.Add(userId);
				}
				Store.Save();
				return new MandatoryDistGetListReceive
				{
					mandatory_dist_list = due.Select(d => new MandatoryDistData { mandatory_dist_id = d.mandatory_dist_id, filename = d.filename ?? string.Empty, description = d.description, item_list = d.item }).ToArray(),
				};
			});
		}

		StampProgress ProgressOf(StampCard card, User user)
		{
			StampProgress progress = Store.stamp_progress.Find(p => p.user_id == user.user_id && p.login_stamp_id == card.login_stamp_id);
			if (progress == null)
			{
				progress = new StampProgress { user_id = user.user_id, login_stamp_id = card.login_stamp_id };
				Store.stamp_progress.Add(progress);
			}
			return progress;
		}

		static bool CanReceive(StampCard card, StampProgress progress)
		{
			return progress.received_count < card.items.Count && progress.last_received_day < Today();
		}

		LoginStampData StampDataOf(StampCard card, User user)
		{
			StampProgress progress = ProgressOf(card, user);
			bool full = progress.received_count >= card.items.Count;
			DateTime next = CanReceive(card, progress) ? DateTime.Now : DateTime.Today.AddDays(1);
			return new LoginStampData
			{
				login_stamp_id = card.login_stamp_id,
				type = (uint)card.type,
				name = card.name,
				item_list = card.items.ToArray(),
				received_count = (uint)progress.received_count,
				next_receivable_date = full ? 0u : (uint)new DateTimeOffset(next).ToUnixTimeSeconds(),
				second_to_receive = full || CanReceive(card, progress) ? 0u : (uint)(next - DateTime.Now).TotalSeconds,
			};
		}

		static int Today()
		{
			return int.Parse(DateTime.Now.ToString("yyyyMMdd"));
		}

		/// <summary>
		/// Gems and coins go into the wallet; other items belong to their own areas' records.
		/// </summary>
		static void Give(Wallet wallet, ItemData item)
		{
			if (item == null) return;
			if (item.type == ITEM_TYPE_GEM) wallet.free_gem_count += (int)item.count;
			if (item.type == ITEM_TYPE_COIN) wallet.coin_count += (int)item.count;
		}
	}
}
