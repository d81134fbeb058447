/*
 * Part of the game-server stand-in: the settings screens' routes. Note and talk push settings (kept
 * with the player's other option flags, under "note." and "talk."), the block list, the received
 * rewards (login stamps and distributions given), and the gem and gacha-ticket passbooks: gem
 * purchases from the shop's payments, other moves from the lines the shop, gacha and bonus add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Data;

namespace GameServer
{
	/// <summary>
	/// A passbook line: book "gem" or "ticket", list "payment", "in" or "out", dated date (Unix
	/// seconds) or, in the seed, days_ago.
	/// </summary>
	public class PassbookRecord
	{
		public int user_id;
		public string book;
		public string list;
		public long date;
		public int days_ago;
		public string name;
		public int amount;
		public int price;
	}

	public partial class Store
	{
		public List<PassbookRecord> passbook = new List<PassbookRecord>();

		/// <summary>
		/// Writes a move of gems or tickets into the user's passbook, dated now.
		/// </summary>
		public void AddPassbook(int userId, string book, string list, string name, int amount)
		{
			passbook.Add(new PassbookRecord { user_id = userId, book = book, list = list, date = DateTimeOffset.Now.ToUnixTimeSeconds(), name = name, amount = amount });
		}
	}

	public partial class Server
	{
		void AddOptionRoutes()
		{
			On<NoteGetUserOptionSend>("note/get_user_option", (context, send) => new NoteGetUserOptionReceive { note_option_data = OptionData<NoteOptionData>(context.User, "note.") });
			On<NoteUserOptionUpdateExecuteSend>("note_user_option_update/execute", (context, send) =>
			{
				SetOptionData<NoteOptionData>(context.User, "note.", send.update_list);
				return new NoteUserOptionUpdateExecuteReceive();
			});
			On<TalkGetUserOptionSend>("talk/get_user_option", (context, send) => new TalkGetUserOptionReceive { talk_option_data = OptionData<TalkOptionData>(context.User, "talk.") });
			On<TalkUserOptionUpdateExecuteSend>("talk_user_option_update/execute", (context, send) =>
			{
				SetOptionData<TalkOptionData>(context.User, "talk.", send.update_list);
				return new TalkUserOptionUpdateExecuteReceive();
			});

			On<BlocklistGetListSend>("blocklist/get_list", (context, send) =>
			{
				List<PairRecord> blocked = Store.blocks.Where(b => b.user_id == context.User.user_id).OrderByDescending(b => b.created).ToList();
				return new BlocklistGetListReceive
				{
					user_list = blocked.Skip((int)send.from).Take((int)send.count).Select(b => UserDataFor(Store.FindUser(b.target_user_id), context.User)).ToArray(),
					user_count = (uint)blocked.Count,
				};
			});

			On<PresentGetReceivedListSend>("present/get_received_list", (context, send) =>
			{
				int userId = context.User.user_id;
				List<ItemData> received = Store.mandatory_dists.Where(d => d.given_user_ids.Contains(userId)).Select(d => Named(d.item, d.description))
					.Concat(Store.login_stamps.SelectMany(c => c.items.Take(ProgressOf(c, context.User).received_count).Select(i => Named(i, c.name)))).ToList();
				StampCard card = Store.login_stamps.FirstOrDefault();
				return new PresentGetReceivedListReceive
				{
					received_list = received.Skip((int)send.from).Take((int)send.count).ToArray(),
					login_stamp_data = card != null ? StampDataOf(card, context.User) : new LoginStampData(),
					total_count = (uint)received.Count,
					from = send.from,
					count = send.count,
				};
			});

			On<PassbookGetGemHistorySend>("passbook/get_gem_history", (context, send) => new PassbookGetGemHistoryReceive
			{
				payment_history_list = History(context.User, "gem", "payment"),
				in_history_list = History(context.User, "gem", "in"),
				out_history_list = History(context.User, "gem", "out"),
				wallet_data = WalletDataOf(Store.WalletOf(context.User.user_id)),
			});

			On<PassbookGetGachaTicketHistorySend>("passbook/get_gacha_ticket_history", (context, send) => new PassbookGetGachaTicketHistoryReceive
			{
				payment_history_list = History(context.User, "ticket", "payment"),
				in_history_list = History(context.User, "ticket", "in"),
				out_history_list = History(context.User, "ticket", "out"),
				gacha_ticket_wallet_data = new GachaTicketWalletData { gacha_ticket_list = Store.WalletOf(context.User.user_id).gacha_tickets.ToArray() },
			});
		}

		/// <summary>
		/// The settings of type T from the player's flags (each on until set).
		/// </summary>
		T OptionData<T>(User user, string prefix) where T : new()
		{
			T data = new T();
			UserOptions options = Store.OptionsOf(user.user_id);
			foreach (FieldInfo field in typeof(T).GetFields()) field.SetValue(data, (uint)Flag(options, prefix + field.Name, 1));
			return data;
		}

		void SetOptionData<T>(User user, string prefix, UpdateList list)
		{
			UserOptions options = Store.OptionsOf(user.user_id);
			foreach (FieldInfo field in typeof(T).GetFields()) options.flags[prefix + field.Name] = (int)(uint)typeof(UpdateList).GetField(field.Name).GetValue(list);
			Store.Save();
		}

		/// <summary>
		/// Gems a bonus gave go into the passbook's received list.
		/// </summary>
		void PassbookGift(int userId, ItemData item, string name)
		{
			if (item != null && item.type == ITEM_TYPE_GEM) Store.AddPassbook(userId, "gem", "in", name, (int)item.count);
		}

		/// <summary>
		/// A received item with the name the list shows: its own, gems, coins, or what gave it.
		/// </summary>
		static ItemData Named(ItemData item, string source)
		{
			string name = item.name ?? (item.type == ITEM_TYPE_GEM ? "ジェム" : item.type == ITEM_TYPE_COIN ? "コイン" : source);
			return new ItemData { item_id = item.item_id, type = item.type, count = item.count, bundle_version = item.bundle_version, name = name };
		}

		/// <summary>
		/// The passbook's lines of one list, newest first; gem purchases are the shop's payments.
		/// </summary>
		HistoryData[] History(User user, string book, string list)
		{
			IEnumerable<HistoryData> lines = Store.passbook.Where(r => r.user_id == user.user_id && r.book == book && r.list == list)
				.Select(r => new HistoryData { created = r.date != 0 ? (uint)r.date : Now - (uint)r.days_ago * 86400, name = r.name, amount = (uint)r.amount, price = (uint)r.price });
			if (book == "gem" && list == "payment")
			{
				lines = lines.Concat(Store.payments.Where(p => p.user_id == user.user_id).Select(p => new { p, item = Store.payment_items.Find(i => i.product_id == p.product_id) })
					.Select(x => new HistoryData { created = (uint)x.p.date, name = x.item.name, amount = x.item.gem_count, price = (uint)x.p.price }));
			}
			return lines.OrderByDescending(h => h.created).ToArray();
		}
	}
}
