/*
 * Part of the game-server stand-in: the note square (note_marketplace/*) over the notes Note.cs
 * keeps. The square shows normal notes posted "全体と広場" (access_type 1); the weekly event gives
 * coins for the first note in its category, the daily theme is category 24.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;

namespace GameServer
{
	public class NoteEvent
	{
		public string event_id;
		public string name;
		public int category_id;
		public int coin;
		public uint start;
	}

	public partial class Store
	{
		public NoteEvent note_event;
		public string note_daily_theme;
	}

	public partial class Server
	{
		const int NOTE_DAILY_CATEGORY = 24, SQUARE_STRIP = 10;

		IEnumerable<NoteRecord> SquareNotes(Func<NoteRecord, bool> which)
		{
			return Store.notes.Where(n => n.note_type == NOTE_NORMAL && n.access_type == 1 && which(n));
		}

		NoteData[] Strip(User viewer, Func<NoteRecord, bool> which)
		{
			return SquareNotes(which).OrderByDescending(n => n.created).ThenByDescending(n => n.note_id).Take(SQUARE_STRIP).Select(n => NoteDataFor(n, viewer)).ToArray();
		}

		NoteData[] SquarePage(User viewer, IEnumerable<NoteRecord> notes, string key, string direction, uint from, uint count)
		{
			Func<NoteRecord, int> agrees = n => n.agrees.Count;
			IOrderedEnumerable<NoteRecord> sorted = key == "agree_count"
				? (direction == "asc" ? notes.OrderBy(agrees) : notes.OrderByDescending(agrees))
				: (direction == "asc" ? notes.OrderBy(n => n.created) : notes.OrderByDescending(n => n.created));
			return sorted.ThenByDescending(n => n.note_id).Skip((int)from).Take((int)count).Select(n => NoteDataFor(n, viewer)).ToArray();
		}

		uint TodayStart()
		{
			DateTime today = GameTime.SharedInstance.Now;
			return (uint)new DateTime(today.Year, today.Month, today.Day).ToUniversalTime().Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
		}

		int EventNotes(int userId)
		{
			NoteEvent ev = Store.note_event;
			return ev == null ? 0 : Store.notes.Count(n => n.user_id == userId && n.note_type == NOTE_NORMAL && n.category_id == ev.category_id && n.created >= ev.start);
		}

		/// <summary>
		/// The weekly event's coins for the user's first note in its category (called once the note is kept).
		/// </summary>
		CoinGainData EventCoins(User user, NoteRecord note)
		{
			NoteEvent ev = Store.note_event;
			if (ev == null || note.note_type != NOTE_NORMAL || note.category_id != ev.category_id || ev.coin <= 0 || EventNotes(user.user_id) != 1) return null;
			Store.WalletOf(user.user_id).coin_count += ev.coin;
			return new CoinGainData { gain_count = (uint)ev.coin };
		}

		void AddNoteSquareRoutes()
		{
			On<NoteMarketplaceGetSummarySend>("note_marketplace/get_summary", (context, send) =>
			{
				User me = context.User;
				NoteEvent ev = Store.note_event;
				uint today = TodayStart();
				return new NoteMarketplaceGetSummaryReceive
				{
					note_event_data = ev == null ? new NoteEventData { event_id = "000000", name = "" }
						: new NoteEventData { event_id = ev.event_id, name = ev.name, category_id = (uint)ev.category_id, achieve_flag = EventNotes(me.user_id) > 0 ? 1u : 0u },
					note_daily_event_data = Store.note_daily_theme == null ? null : new NoteDailyEventData
					{
						name = Store.note_daily_theme,
						achieve_flag = Store.notes.Exists(n => n.user_id == me.user_id && n.category_id == NOTE_DAILY_CATEGORY && n.created >= today) ? 1u : 0u,
					},
					new_note_list = Strip(me, n => true),
					new_daily_event_note_list = Strip(me, n => n.category_id == NOTE_DAILY_CATEGORY && n.created >= today),
					new_avatar_note_list = Strip(me, n => n.category_id == 2),
					new_room_note_list = Strip(me, n => n.category_id == 3),
					new_first_introduction_note_list = Strip(me, n => n.category_id == 6),
					new_friend_seeking_note_list = Strip(me, n => n.category_id == 25),
					note_category_list = Store.note_categories.Take(30).Select(c => new NoteCategoryData
					{
						category_id = c.category_id, note_count = (uint)SquareNotes(n => n.category_id == c.category_id).Count(),
					}).ToArray(),
				};
			});

			On<NoteMarketplaceGetNewNoteListSend>("note_marketplace/get_new_note_list", (context, send) =>
			{
				List<NoteRecord> all = SquareNotes(n => true).ToList();
				return new NoteMarketplaceGetNewNoteListReceive
				{
					note_list = SquarePage(context.User, all, send.sort_key, send.sort_direction, send.from, send.count),
					sort_key = send.sort_key, sort_direction = send.sort_direction, total_note_count = (uint)all.Count,
				};
			});

			On<NoteMarketplaceGetNewNoteListByCategorySend>("note_marketplace/get_new_note_list_by_category", (context, send) =>
			{
				List<NoteRecord> all = SquareNotes(n => n.category_id == (int)send.category_id).ToList();
				return new NoteMarketplaceGetNewNoteListByCategoryReceive
				{
					note_list = SquarePage(context.User, all, send.sort_key, send.sort_direction, send.from, send.count),
					sort_key = send.sort_key, sort_direction = send.sort_direction, total_note_count = (uint)all.Count,
				};
			});

			On<NoteMarketplaceSearchNoteSend>("note_marketplace/search_note", (context, send) =>
			{
				if (string.IsNullOrEmpty(send.keyword)) return Fail(STATUS_BAD_INPUT, "キーワードを入力してください。");
				List<NoteRecord> all = SquareNotes(n => n.note_description.Contains(send.keyword)).ToList();
				return new NoteMarketplaceSearchNoteReceive
				{
					note_list = SquarePage(context.User, all, "created", "desc", send.from, send.count), total_note_count = (uint)all.Count,
				};
			});
		}
	}
}
