namespace Data
{
	/// <summary>
	/// A gacha theme on sale: its banner bundle, dates (Unix seconds), best discount and tickets.
	/// </summary>
	public class ShopGachaThemeData
	{
		public string shop_gacha_theme_id;
		/// <summary>
		/// "0000" when the banner is the theme's own.
		/// </summary>
		public string initial_gacha_category_id;
		public string gacha_round_label;
		/// <summary>
		/// The info image under image/info/, "" for none.
		/// </summary>
		public string filename;
		public string free_gacha_ticket_id;
		public string rarity_3_gacha_ticket_id;
		public string paid_gacha_ticket_id;
		public uint max_discount_rate;
		public uint bundle_version;
		public uint start_date;
		public uint end_date;
	}

	/// <summary>
	/// A tab of a theme: its gem draws, ticket draws and the items it gives.
	/// </summary>
	public class ShopGachaCategoryData
	{
		public string shop_gacha_category_id;
		public ShopGachaData[] shop_gacha_list;
		public TicketGachaData[] ticket_gacha_list;
		public GachaItemData[] gacha_item_list;
	}

	/// <summary>
	/// A draw paid with gems.
	/// </summary>
	public class ShopGachaData
	{
		public string shop_gacha_id;
		public string description;
		public int gacha_count;
		public uint sell_price;
		public uint normal_price;
		public uint discount_rate;
	}

	/// <summary>
	/// A draw paid with tickets.
	/// </summary>
	public class TicketGachaData
	{
		public string ticket_gacha_id;
		public uint rarity;
		public int gacha_count;
		public uint gacha_ticket_count;
		public string description;
	}

	/// <summary>
	/// An item a tab gives, with how many of it the player has.
	/// </summary>
	public class GachaItemData
	{
		public uint type;
		public string item_id;
		public string name;
		public uint total_count;
		public uint rarity;
	}

	/// <summary>
	/// An item a draw (or a reward) gave.
	/// </summary>
	public class WinItemData
	{
		public uint type;
		public string item_id;
		public string name;
		public uint rarity;
		public uint count;
		public uint bundle_version;
		public uint new_flag;
	}
}
