/*
 * Part of the game-server stand-in: the settings screens' routes. Note and talk push settings (kept
 * with the player's other option flags, under "note." and "talk."), the block list, the received
 * rewards (login stamps and distributions given), and the gem and gacha-ticket passbooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Data;

namespace GameServer
{
	/// <summary>
	/// A passbook line: book "gem" or "ticket", list "payment", "in" or "out", dated days_ago.
	/// </summary>
	public class PassbookRecord
	{
		public int user_id;
		public string book;
		public string list;
		public int days_ago;
		public string name;
		public int amount;
		public int price;
	}

	public partial class Store
	{
		public List<PassbookRecord> passbook = new List<PassbookRecord>();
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
				List<ItemData> received = Store.mandatory_dists.Where(d => d.given_user_ids.Contains(userId)).Select(d => d.item)
					.Concat(Store.login_stamps.SelectMany(c => c.items.Take(ProgressOf(c, context.User).received_count))).ToList();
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

		HistoryData[] History(User user, string book, string list)
		{
			return Store.passbook.Where(r => r.user_id == user.user_id && r.book == book && r.list == list).OrderBy(r => r.days_ago)
				.Select(r => new HistoryData { created = Now - (uint)r.days_ago * 86400, name = r.name, amount = (uint)r.amount, price = (uint)r.price }).ToArray();
		}
	}
}
