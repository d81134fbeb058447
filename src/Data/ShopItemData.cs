namespace Data
{
	/// <summary>
	/// An item on sale: item_type 11 a single avatar item, 2 a set of the items in set_item_list.
	/// Avatar items sell for gems (sell_price, normal_price before the discount); interiors for
	/// coins (price).
	/// </summary>
	public class ShopItemData
	{
		public string shop_item_id;
		public string name;
		public uint item_type;
		public ItemData item_data;
		public uint sell_price;
		public uint normal_price;
		public uint price;
		public uint discount_rate;
		public uint new_arrival_flag;
		public uint bundle_version;
		public ShopItemData[] set_item_list;
	}

	/// <summary>
	/// A series of interiors sold together in the coin shop.
	/// </summary>
	public class ShopSeriesData
	{
		public string shop_series_id;
		public string series_name;
		public uint bundle_version;
		public ShopItemData[] shop_item_list;
	}
}
