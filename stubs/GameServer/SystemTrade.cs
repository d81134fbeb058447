/*
 * Part of the game-server stand-in: the trade house. Each player's star pieces ("000001") and
 * star grains ("000002"), the items on offer for star pieces, the grain-to-piece exchange, and
 * spare copies of owned items turned into star pieces (★1 = 1, ★2 = 10, ★3 = 50 a copy; one copy
 * is always kept, and worn ones are not free).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Data;
using LitJson;

namespace GameServer
{
	public class TradeCoin
	{
		public int user_id;
		public string trade_coin_id;
		public int count;
	}

	public partial class Store
	{
		public List<TradeCoin> trade_coins = new List<TradeCoin>();
		public List<TradeItemData> trade_items = new List<TradeItemData>();
		public List<TradeCoinExchangeData> trade_coin_exchanges = new List<TradeCoinExchangeData>();

		public TradeCoin TradeCoinOf(int userId, string tradeCoinId)
		{
			TradeCoin coin = trade_coins.Find(c => c.user_id == userId && c.trade_coin_id == tradeCoinId);
			if (coin == null) trade_coins.Add(coin = new TradeCoin { user_id = userId, trade_coin_id = tradeCoinId });
			return coin;
		}

		/// <summary>
		/// An interior's record: the room items' master, which the coin shop's, the gacha's and the
		/// trade house's interiors are in.
		/// </summary>
		public ItemData FindRoomItem(string itemId)
		{
			return room_items.Find(i => i.item_id == itemId);
		}
	}

	public partial class Server
	{
		const string STAR_PIECE = "000001";
		const string STAR_GRAIN = "000002";

		void AddSystemTradeRoutes()
		{
			On<SystemTradeGetTradeCoinListSend>("system_trade/get_trade_coin_list", (context, send) => new SystemTradeGetTradeCoinListReceive
			{
				trade_coin_list = new[] { STAR_PIECE, STAR_GRAIN }.Select(id => new TradeCoinData { trade_coin_id = id, count = (uint)Store.TradeCoinOf(context.User.user_id, id).count }).ToArray(),
				trade_coin_exchange_rate_list = Store.trade_coin_exchanges.ToArray(),
			});
			On<SystemTradeGetTradeItemListSend>("system_trade/get_trade_item_list", (context, send) => new SystemTradeGetTradeItemListReceive
			{
				trade_item_list = Store.trade_items.Select(t => _TradeItemOwned(context.User.user_id, t)).ToArray(),
			});
			On<SystemTradeGetAvatarItemListSend>("system_trade/get_avatar_item_list", (context, send) => new SystemTradeGetAvatarItemListReceive
			{
				item_list = _Page(_TradeAvatarItems(context.User.user_id), send.from, send.count, send.sort_direction),
			});
			On<SystemTradeGetRoomItemListSend>("system_trade/get_room_item_list", (context, send) => new SystemTradeGetRoomItemListReceive
			{
				item_list = _Page(_TradeRoomItems(context.User.user_id), send.from, send.count, send.sort_direction),
			});
			On<SystemTradeExchangeCoinToItemExecuteSend>("system_trade_exchange_coin_to_item/execute", (context, send) =>
			{
				TradeItemData item = Store.trade_items.Find(t => t.trade_item_id == send.trade_item_id);
				if (item == null) return Fail(NOT_ENOUGH, "交換アイテムが見つかりません。");
				TradeCoin pieces = Store.TradeCoinOf(context.User.user_id, STAR_PIECE);
				if (pieces.count < item.trade_coin_count) return Fail(NOT_ENOUGH, "星のかけらが足りません。");
				pieces.count -= (int)item.trade_coin_count;
				Store.GiveItem(context.User.user_id, item.item_data);
				Store.Save();
				return new SystemTradeExchangeCoinToItemExecuteReceive();
			});
			On<SystemTradeExchangeCoinExecuteSend>("system_trade_exchange_coin/execute", (context, send) =>
			{
				TradeCoinExchangeData rate = Store.trade_coin_exchanges.Find(e => e.exchange_id == send.exchange_id);
				if (rate == null || send.exchange_count == 0) return Fail(NOT_ENOUGH, "交換できません。");
				TradeCoin grains = Store.TradeCoinOf(context.User.user_id, rate.trade_coin_id);
				if (grains.count < rate.count * send.exchange_count) return Fail(NOT_ENOUGH, "星のつぶが足りません。");
				grains.count -= (int)(rate.count * send.exchange_count);
				Store.TradeCoinOf(context.User.user_id, STAR_PIECE).count += (int)send.exchange_count;
				Store.Save();
				return new SystemTradeExchangeCoinExecuteReceive();
			});
			On<SystemTradeExchangeItemToCoinExecuteSend>("system_trade_exchange_item_to_coin/execute", (context, send) =>
			{
				int userId = context.User.user_id;
				bool avatar = send.item_type == (uint)ItemCategoryType.Avatar;
				ItemData item = (avatar ? _TradeAvatarItems(userId) : _TradeRoomItems(userId)).FirstOrDefault(i => i.item_id == send.item_id);
				if (item == null || send.item_count == 0 || send.item_count > Math.Min(item.free_count, item.total_count - 1)) return Fail(NOT_ENOUGH, "交換できる数を超えています。");
				if (avatar) Store.owned_avatar_items.Find(o => o.user_id == userId && o.item_id == item.item_id).count -= (int)send.item_count;
				else Store.owned_items.Find(o => o.user_id == userId && o.item_id == item.item_id).count -= (int)send.item_count;
				Store.TradeCoinOf(userId, STAR_PIECE).count += (int)send.item_count * (item.rarity == 3 ? 50 : item.rarity == 2 ? 10 : item.rarity == 1 ? 1 : 0);
				Store.Save();
				return new SystemTradeExchangeItemToCoinExecuteReceive();
			});
		}

		TradeItemData _TradeItemOwned(int userId, TradeItemData trade)
		{
			trade.item_data.total_count = (uint)(trade.item_data.type == (uint)ItemCategoryType.Avatar
				? Store.owned_avatar_items.Where(o => o.user_id == userId && o.item_id == trade.item_data.item_id).Sum(o => o.count)
				: Store.CountOf(userId, trade.item_data.item_id));
			return trade;
		}

		/// <summary>
		/// The player's avatar items (the closet's records) with how many are free: not worn by one of the player's avatars.
		/// </summary>
		List<ItemData> _TradeAvatarItems(int userId)
		{
			var owned = Store.OwnedAvatarItems(userId);
			// the 13 categories the trade house sorts by (0000-1299) and the face parts (7000)
			return owned.Keys.Select(id => OwnedItem(id, owned)).Where(i => i != null && i.total_count > 0 && (int.Parse(i.category_id) < 1300 || i.category_id == "7000")).Select(i =>
			{
				i.type = (uint)ItemCategoryType.Avatar;
				i.free_count = (uint)Math.Max(0, (int)i.total_count - Store.avatars.Count(a => a.user_id == userId && a.item_ids.Contains(i.item_id)));
				return i;
			}).ToList();
		}

		/// <summary>
		/// The player's room items bought or won, with how many are free: not placed in the player's room.
		/// </summary>
		List<ItemData> _TradeRoomItems(int userId)
		{
			return Store.owned_items.Where(o => o.user_id == userId && o.count > 0).Select(o =>
			{
				ItemData master = Store.FindRoomItem(o.item_id);
				if (master == null) return null;
				ItemData item = JsonMapper.ToObject<ItemData>(JsonMapper.ToJson(master));
				item.total_count = (uint)o.count;
				item.free_count = (uint)Math.Max(0, o.count - Store.RoomOf(userId).items.Count(p => p.item_id == o.item_id));
				return item;
			}).Where(i => i != null).ToList();
		}

		static ItemData[] _Page(List<ItemData> items, uint from, uint count, string direction)
		{
			IEnumerable<ItemData> sorted = direction == "asc" ? items.OrderBy(i => i.max_created) : items.OrderByDescending(i => i.max_created);
			return sorted.Skip((int)Math.Min(from, int.MaxValue)).Take((int)Math.Min(count, int.MaxValue)).ToArray();
		}
	}
}
