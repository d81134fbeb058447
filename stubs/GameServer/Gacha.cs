/*
 * Part of the game-server stand-in: the gacha. Themes on sale, their tabs (categories) with gem
 * and ticket draws and the lines of items they give; a draw takes gems or tickets and gives items
 * picked from the tab's lines, rarer ones less often.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Data;

namespace GameServer
{
	public class GachaTheme
	{
		public ShopGachaThemeData theme;
		public List<GachaCategory> categories = new List<GachaCategory>();
	}

	public class GachaCategory
	{
		public string shop_gacha_category_id;
		public List<ShopGachaData> shop_gacha_list = new List<ShopGachaData>();
		public List<TicketGachaData> ticket_gacha_list = new List<TicketGachaData>();
		/// <summary>The items a draw picks from (total_count is filled per player).</summary>
		public List<GachaItemData> lines = new List<GachaItemData>();
	}

	public partial class Store
	{
		public List<GachaTheme> gacha_themes = new List<GachaTheme>();
	}

	public partial class Server
	{
		const int GACHA_OUT_OF_TERM = 301;
		/// <summary>How often a line of each rarity (1, 2, 3) is picked.</summary>
		static readonly int[] GACHA_WEIGHTS = { 70, 25, 5 };
		static readonly Random _GachaRandom = new Random();

		void AddGachaRoutes()
		{
			On<ShopGachaGetThemeListSend>("shop_gacha/get_theme_list", (context, send) => new ShopGachaGetThemeListReceive
			{
				shop_gacha_theme_list = Store.gacha_themes.Where(_OnSale).Select(t => t.theme).ToArray(),
			});
			On<ShopGachaGetCategoryListSend>("shop_gacha/get_category_list", (context, send) =>
			{
				GachaTheme theme = Store.gacha_themes.Find(t => t.theme.shop_gacha_theme_id == send.gacha_theme_id);
				if (theme == null || !_OnSale(theme)) return Fail(GACHA_OUT_OF_TERM, "販売期間外です");
				int userId = context.User.user_id;
				return new ShopGachaGetCategoryListReceive
				{
					shop_gacha_theme_data = theme.theme,
					shop_gacha_category_list = theme.categories.Select(c => new ShopGachaCategoryData
					{
						shop_gacha_category_id = c.shop_gacha_category_id,
						shop_gacha_list = c.shop_gacha_list.ToArray(),
						ticket_gacha_list = c.ticket_gacha_list.ToArray(),
						gacha_item_list = c.lines.Select(l => new GachaItemData { type = l.type, item_id = l.item_id, name = l.name, rarity = l.rarity, total_count = (uint)_GachaCount(userId, l) }).ToArray(),
					}).ToArray(),
					gacha_ticket_wallet_data = new GachaTicketWalletData { gacha_ticket_list = Store.WalletOf(userId).gacha_tickets.ToArray() },
				};
			});
			On<ShopGachaPurchaseExecuteSend>("shop_gacha_purchase/execute", (context, send) =>
			{
				GachaTheme theme = Store.gacha_themes.Find(t => t.categories.Any(c => c.shop_gacha_list.Any(g => g.shop_gacha_id == send.shop_gacha_id)));
				if (theme == null || !_OnSale(theme)) return Fail(GACHA_OUT_OF_TERM, "販売期間外です");
				GachaCategory category = theme.categories.Find(c => c.shop_gacha_list.Any(g => g.shop_gacha_id == send.shop_gacha_id));
				ShopGachaData gacha = category.shop_gacha_list.Find(g => g.shop_gacha_id == send.shop_gacha_id);
				Wallet wallet = Store.WalletOf(context.User.user_id);
				if (!_SpendGems(wallet, (int)gacha.sell_price)) return Fail(NOT_ENOUGH, "ジェムが足りません。");
				Store.AddPassbook(wallet.user_id, "gem", "out", gacha.description, (int)gacha.sell_price);
				WinItemData[] wins = _Draw(wallet.user_id, category.lines, gacha.gacha_count);
				Store.Save();
				return new ShopGachaPurchaseExecuteReceive { wallet_data = WalletDataOf(wallet), win_item_list = wins };
			});
			On<TicketGachaPurchaseExecuteSend>("ticket_gacha_purchase/execute", (context, send) =>
			{
				GachaTheme theme = Store.gacha_themes.Find(t => t.categories.Any(c => c.ticket_gacha_list.Any(g => g.ticket_gacha_id == send.ticket_gacha_id)));
				if (theme == null || !_OnSale(theme)) return Fail(GACHA_OUT_OF_TERM, "販売期間外です");
				GachaCategory category = theme.categories.Find(c => c.ticket_gacha_list.Any(g => g.ticket_gacha_id == send.ticket_gacha_id));
				TicketGachaData gacha = category.ticket_gacha_list.Find(g => g.ticket_gacha_id == send.ticket_gacha_id);
				// a rarity-3 draw takes the theme's rarity-3 tickets and gives rarity-3 items; a normal one takes free tickets first, then paid ones
				var ticketIds = gacha.rarity == 3 ? new[] { theme.theme.rarity_3_gacha_ticket_id } : new[] { theme.theme.free_gacha_ticket_id, theme.theme.paid_gacha_ticket_id };
				Wallet wallet = Store.WalletOf(context.User.user_id);
				var tickets = wallet.gacha_tickets.Where(t => ticketIds.Contains(t.gacha_ticket_id)).OrderBy(t => Array.IndexOf(ticketIds, t.gacha_ticket_id)).Take((int)gacha.gacha_ticket_count).ToList();
				if (tickets.Count < gacha.gacha_ticket_count) return Fail(NOT_ENOUGH, "チケットが足りません。");
				foreach (GachaTicketData ticket in tickets) wallet.gacha_tickets.Remove(ticket);
				Store.AddPassbook(wallet.user_id, "ticket", "out", gacha.description, tickets.Count);
				WinItemData[] wins = _Draw(wallet.user_id, gacha.rarity == 3 ? category.lines.Where(l => l.rarity == 3).ToList() : category.lines, gacha.gacha_count);
				Store.Save();
				return new TicketGachaPurchaseExecuteReceive { win_item_list = wins };
			});
		}

		static bool _OnSale(GachaTheme theme)
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			return theme.theme.start_date <= now && now < theme.theme.end_date;
		}

		/// <summary>
		/// Picks count items from the lines and gives them; an item the player had none of is new.
		/// </summary>
		WinItemData[] _Draw(int userId, List<GachaItemData> lines, int count)
		{
			var wins = new WinItemData[count];
			for (int i = 0; i < count; i++)
			{
				int roll = _GachaRandom.Next(lines.Sum(l => GACHA_WEIGHTS[l.rarity - 1]));
				GachaItemData line = lines.First(l => (roll -= GACHA_WEIGHTS[l.rarity - 1]) < 0);
				wins[i] = new WinItemData { type = line.type, item_id = line.item_id, name = line.name, rarity = line.rarity, count = 1, bundle_version = 1, new_flag = _GachaCount(userId, line) == 0 ? 1u : 0u };
				Store.GiveItem(userId, new ItemData { item_id = line.item_id, type = line.type });
			}
			return wins;
		}

		/// <summary>
		/// How many of a line's item the player has: avatar items in the closet's records, others in the owned items.
		/// </summary>
		int _GachaCount(int userId, GachaItemData line)
		{
			if (line.type != (uint)GachaItemType.Piece) return Store.CountOf(userId, line.item_id);
			OwnedAvatarItem owned;
			return Store.OwnedAvatarItems(userId).TryGetValue(line.item_id, out owned) ? owned.count : 0;
		}
	}
}
