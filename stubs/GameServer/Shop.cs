/*
 * Part of the game-server stand-in: the shops. Gem products and the receipts of paid purchases,
 * the portal's banners, the avatar shop (gems) and the coin shop (coins), and rewarded videos
 * (gems). What is bought is the player's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Data;

namespace GameServer
{
	public class OwnedItem
	{
		public int user_id;
		public string item_id;
		public uint type;
		public int count;
	}

	public class Payment
	{
		public int user_id;
		public string product_id;
		public string receipt;
		public int price;
		public long date;
	}

	public class AdView
	{
		public int user_id;
		public string reward_ad_id;
		public string playback_id;
		public int day;
		public bool completed;
	}

	public partial class Store
	{
		public List<PaymentItemData> payment_items = new List<PaymentItemData>();
		public PaymentCampaignData payment_campaign;
		public List<Payment> payments = new List<Payment>();
		public List<BannerData> shop_banners = new List<BannerData>();
		public List<ShopItemData> shop_avatar_items = new List<ShopItemData>();
		public List<ShopSeriesData> shop_series = new List<ShopSeriesData>();
		public List<OwnedItem> owned_items = new List<OwnedItem>();
		public List<RewardAdData> reward_ads = new List<RewardAdData>();
		public List<AdView> ad_views = new List<AdView>();

		/// <summary>
		/// Gives the user the item's count of it (one when the record names no count); avatar items
		/// are the closet's records, where a worn item with no record yet already counts as one.
		/// </summary>
		public void GiveItem(int userId, ItemData item)
		{
			int count = Math.Max(1, (int)item.count);
			if (item.type == (uint)ItemCategoryType.Avatar)
			{
				OwnedAvatarItem mine = owned_avatar_items.Find(o => o.user_id == userId && o.item_id == item.item_id);
				if (mine == null) owned_avatar_items.Add(mine = new OwnedAvatarItem { user_id = userId, item_id = item.item_id, count = OwnedAvatarItems(userId).TryGetValue(item.item_id, out OwnedAvatarItem worn) ? worn.count : 0 });
				mine.count += count;
				mine.created = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				return;
			}
			OwnedItem owned = owned_items.Find(o => o.user_id == userId && o.item_id == item.item_id);
			if (owned == null) owned_items.Add(owned = new OwnedItem { user_id = userId, item_id = item.item_id, type = item.type });
			owned.count += count;
		}

		public int CountOf(int userId, string itemId)
		{
			OwnedItem owned = owned_items.Find(o => o.user_id == userId && o.item_id == itemId);
			return owned != null ? owned.count : 0;
		}
	}

	public partial class Server
	{
		const int NOT_ENOUGH = 201;
		const int REWARDS_A_DAY = 3;
		const int GEMS_A_VIDEO = 10;

		void AddShopRoutes()
		{
			On<PaymentGetListSend>("payment/get_list", (context, send) => new PaymentGetListReceive
			{
				payment_item_list = Store.payment_items.ToArray(),
				campaign_data = Store.payment_campaign,
			});
			On<PaymentGetHistorySend>("payment/get_history", (context, send) =>
			{
				long monthStart = new DateTimeOffset(new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1)).ToUnixTimeSeconds();
				return new PaymentGetHistoryReceive
				{
					month_total_price = (uint)Store.payments.Where(p => p.user_id == context.User.user_id && p.date >= monthStart).Sum(p => p.price),
				};
			});
			On<PaymentReceiptSubmitExecuteSend>("payment_receipt_submit/execute", (context, send) =>
			{
				PaymentItemData item = Store.payment_items.Find(p => p.product_id == send.product_id);
				if (item == null || send.receipt == null || !send.receipt.StartsWith("receipt:" + send.product_id + ":") || Store.payments.Any(p => p.receipt == send.receipt))
				{
					return Fail(NOT_ENOUGH, "購入を確認できませんでした。");
				}
				Wallet wallet = Store.WalletOf(context.User.user_id);
				wallet.paid_gem_count += (int)(item.gem_count + (Store.payment_campaign != null ? item.bonus_gem_count : 0));
				Store.payments.Add(new Payment { user_id = wallet.user_id, product_id = item.product_id, receipt = send.receipt, price = (int)item.price, date = DateTimeOffset.Now.ToUnixTimeSeconds() });
				Store.Save();
				return new PaymentReceiptSubmitExecuteReceive { wallet_data = WalletDataOf(wallet) };
			});
			On<ShopGetBannerListSend>("shop/get_banner_list", (context, send) => new ShopGetBannerListReceive { rotate_banner_list = Store.shop_banners.ToArray() });
			On<ShopAvatarGetListSend>("shop_avatar/get_list", (context, send) => new ShopAvatarGetListReceive
			{
				shop_item_list = Store.shop_avatar_items.Select(s =>
				{
					if (s.item_data != null) s.item_data.total_count = Store.OwnedAvatarItems(context.User.user_id).TryGetValue(s.item_data.item_id, out OwnedAvatarItem owned) ? (uint)owned.count : 0;
					return s;
				}).ToArray(),
			});
			On<ShopAvatarPurchaseExecuteSend>("shop_avatar_purchase/execute", (context, send) =>
			{
				List<ShopItemData> items = (send.shop_item_id_list ?? new string[0]).Select(id => Store.shop_avatar_items.Find(s => s.shop_item_id == id)).ToList();
				if (items.Count == 0 || items.Contains(null)) return Fail(NOT_ENOUGH, "商品が見つかりません。");
				Wallet wallet = Store.WalletOf(context.User.user_id);
				if (!_SpendGems(wallet, items.Sum(s => (int)s.sell_price))) return Fail(NOT_ENOUGH, "ジェムが足りません。");
				// a set brings each of its items; avatar items are the closet's owned records
				foreach (ShopItemData item in items.SelectMany(s => s.set_item_list != null ? s.set_item_list.Select(i => Store.shop_avatar_items.Find(a => a.shop_item_id == i.shop_item_id)) : new[] { s }))
				{
					Store.GiveItem(wallet.user_id, item.item_data);
				}
				Store.AddPassbook(wallet.user_id, "gem", "out", string.Join("、", items.Select(s => s.name)), items.Sum(s => (int)s.sell_price));
				Store.Save();
				return new ShopAvatarPurchaseExecuteReceive { wallet_data = WalletDataOf(wallet) };
			});
			On<ShopRoomGetListSend>("shop_room/get_list", (context, send) => new ShopRoomGetListReceive
			{
				shop_series_list = Store.shop_series.Select(s => new ShopSeriesData
				{
					shop_series_id = s.shop_series_id, series_name = s.series_name, bundle_version = s.bundle_version,
					shop_item_list = s.shop_item_list.Select(i => _Owned(context, i)).ToArray(),
				}).ToArray(),
				wallet_data = WalletDataOf(Store.WalletOf(context.User.user_id)),
			});
			On<ShopRoomPurchaseExecuteSend>("shop_room_purchase/execute", (context, send) =>
			{
				ShopItemData item = Store.shop_series.SelectMany(s => s.shop_item_list).FirstOrDefault(i => i.shop_item_id == send.shop_item_id);
				if (item == null) return Fail(NOT_ENOUGH, "商品が見つかりません。");
				Wallet wallet = Store.WalletOf(context.User.user_id);
				if (wallet.coin_count < item.price) return Fail(NOT_ENOUGH, "コインが足りません。");
				wallet.coin_count -= (int)item.price;
				Store.GiveItem(wallet.user_id, item.item_data);
				Store.Save();
				// the coin shop reads this reply as a trade's (result only) and asks for the wallet after
				return new ShopRoomPurchaseExecuteReceive();
			});
			On<RewardAdGetSend>("reward_ad/get", (context, send) => new RewardAdGetReceive
			{
				reward_ad_list = Store.reward_ads.Select(a => new RewardAdData
				{
					reward_ad_id = a.reward_ad_id, available_flag = a.available_flag,
					remain_count = (uint)Math.Max(0, REWARDS_A_DAY - _ViewsToday(context, a.reward_ad_id).Count(v => v.completed)),
				}).ToArray(),
			});
			On<RewardAdBeginPlaybackExecuteSend>("reward_ad_begin_playback/execute", (context, send) =>
			{
				RewardAdData ad = Store.reward_ads.Find(a => a.reward_ad_id == send.reward_ad_id);
				if (ad == null || ad.available_flag == 0) return Fail(NOT_ENOUGH, "現在、動画の再生を\n一時停止しております。");
				var view = new AdView { user_id = context.User.user_id, reward_ad_id = ad.reward_ad_id, playback_id = Guid.NewGuid().ToString("N"), day = _Today() };
				Store.ad_views.Add(view);
				Store.Save();
				return new RewardAdBeginPlaybackExecuteReceive { playback_id = view.playback_id };
			});
			On<RewardAdCompletePlaybackExecuteSend>("reward_ad_complete_playback/execute", (context, send) =>
			{
				AdView view = Store.ad_views.Find(v => v.user_id == context.User.user_id && v.playback_id == send.playback_id && v.reward_ad_id == send.reward_ad_id);
				if (view == null || view.completed) return Fail(NOT_ENOUGH, "動画の視聴を確認できませんでした。");
				if (_ViewsToday(context, view.reward_ad_id).Count(v => v.completed) >= REWARDS_A_DAY) return new RewardAdCompletePlaybackExecuteReceive();
				view.completed = true;
				Store.WalletOf(view.user_id).free_gem_count += GEMS_A_VIDEO;
				Store.AddPassbook(view.user_id, "gem", "in", "動画視聴", GEMS_A_VIDEO);
				Store.Save();
				return new RewardAdCompletePlaybackExecuteReceive
				{
					reward_item_list = new[] { new ItemData { item_id = "gem", type = (uint)ItemCategoryType.Gem, count = GEMS_A_VIDEO } },
				};
			});
		}

		/// <summary>
		/// The item as this user sees it: with how many they own.
		/// </summary>
		ShopItemData _Owned(Context context, ShopItemData item)
		{
			item.item_data.total_count = (uint)Store.CountOf(context.User.user_id, item.item_data.item_id);
			return item;
		}

		/// <summary>
		/// Spends free gems first, then paid ones; false when there are too few.
		/// </summary>
		static bool _SpendGems(Wallet wallet, int price)
		{
			if (wallet.free_gem_count + wallet.paid_gem_count < price) return false;
			int free = Math.Min(wallet.free_gem_count, price);
			wallet.free_gem_count -= free;
			wallet.paid_gem_count -= price - free;
			return true;
		}

		IEnumerable<AdView> _ViewsToday(Context context, string rewardAdId)
		{
			return Store.ad_views.Where(v => v.user_id == context.User.user_id && v.reward_ad_id == rewardAdId && v.day == _Today());
		}

		static int _Today()
		{
			return int.Parse(DateTime.Now.ToString("yyyyMMdd"));
		}
	}
}
