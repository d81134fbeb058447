using Common;

namespace Data
{
	/// <summary>
	/// What the records tell beyond their fields: whether an item moves or is owned, and where the
	/// bundles of the coin shop's pictures are.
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
	}
}
