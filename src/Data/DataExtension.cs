using Common;

namespace Data
{
	/// <summary>
	/// What the records tell beyond their fields: whether an item moves, is owned or can be traded,
	/// which trade coin a record is, and where the bundles of the shops' pictures are.
	/// </summary>
	public static class DataExtension
	{
		public static bool IsAnimation(this ItemData itemData)
		{
			return 1U < itemData.frame_count;
		}

		public static bool IsGet(this ItemData itemData)
		{
			return 0U < itemData.total_count;
		}

		public static string GetBundleName_CoinTrade_DispLarge(this ShopItemData shopItemData)
		{
			return "i_" + shopItemData.item_data.item_id + "_disp_l";
		}

		public static string GetBundleUrl_CoinTrade_DispLarge(this ShopItemData shopItemData)
		{
			return string.Format("{0}cointrade/v{1}/cointrade_{2}", StaticManager.bundleURL, shopItemData.bundle_version, shopItemData.shop_item_id);
		}

		public static string GetBundleName_CoinTrade_Series(this ShopSeriesData shopSeriesData)
		{
			return "series_" + shopSeriesData.shop_series_id;
		}

		public static string GetBundleUrl_CoinTrade_Series(this ShopSeriesData shopSeriesData)
		{
			return string.Format("{0}cointrade/v{1}/series_{2}", StaticManager.bundleURL, shopSeriesData.bundle_version, shopSeriesData.shop_series_id);
		}

		/// <summary>
		/// An item can become star pieces while a copy is free (not worn or placed) and one more is kept.
		/// </summary>
		public static bool IsAllowTrade(this ItemData itemData)
		{
			return 0U < itemData.free_count && 1U < itemData.total_count;
		}

		public static string GetBundleUrl_AvatarDisp(this ItemData itemData)
		{
			return string.Format("{0}avatar/v{1}/avatar_{2}_disp", StaticManager.bundleURL, itemData.bundle_version, itemData.item_id);
		}

		public static string GetBundleUrl_InteriorDisp(this ItemData itemData)
		{
			return string.Format("{0}interior/v{1}/interior_{2}_disp", StaticManager.bundleURL, itemData.bundle_version, itemData.item_id);
		}

		public static string GetBundleName_SystemTrade_DispLarge(this TradeItemData tradeItemData)
		{
			return (tradeItemData.item_data.type == (uint)ItemCategoryType.Avatar ? "a_" : "i_") + tradeItemData.item_data.item_id + "_disp_l";
		}

		public static string GetBundleUrl_SystemTrade_DispLarge(this TradeItemData tradeItemData)
		{
			return string.Format("{0}systemtrade/v{1}/systemtrade_{2}", StaticManager.bundleURL, tradeItemData.bundle_version, tradeItemData.trade_item_id);
		}

		public static bool IsStarPiece(this TradeCoinData tradeCoinData)
		{
			return tradeCoinData.trade_coin_id == "000001";
		}

		public static bool IsStarGrain(this TradeCoinData tradeCoinData)
		{
			return tradeCoinData.trade_coin_id == "000002";
		}
	}
}
