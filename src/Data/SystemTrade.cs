/*
 * The trade house: star pieces ("000001") and star grains ("000002"), the items they buy, and the
 * player's own items that turn into star pieces.
 */
namespace Data
{
	/// <summary>
	/// Which of the player's items a list holds: avatar items (type 11) or interiors (type 12).
	/// </summary>
	public enum ItemType
	{
		Avatar,
		Room,
	}

	/// <summary>
	/// An item on offer for trade coins.
	/// </summary>
	public class TradeItemData
	{
		public string trade_item_id;
		public ItemData item_data;
		public string name;
		public uint trade_coin_count;
		public uint bundle_version;
	}

	/// <summary>
	/// An exchange of one trade coin for another: count coins of trade_coin_id make one star piece.
	/// </summary>
	public class TradeCoinExchangeData
	{
		public string exchange_id;
		public string trade_coin_id;
		public uint count;
	}

	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("system_trade/get_trade_coin_list")]
	public class SystemTradeGetTradeCoinListReceive : BaseReceive
	{
		public TradeCoinData[] trade_coin_list;
		public TradeCoinExchangeData[] trade_coin_exchange_rate_list;
	}

	[Method(RequestMethod.POST), Uri("system_trade/get_trade_item_list")]
	public class SystemTradeGetTradeItemListReceive : BaseReceive
	{
		public TradeItemData[] trade_item_list;
	}

	[Method(RequestMethod.POST), Uri("system_trade/get_avatar_item_list")]
	public class SystemTradeGetAvatarItemListReceive : BaseReceive
	{
		public ItemData[] item_list;
	}

	[Method(RequestMethod.POST), Uri("system_trade/get_room_item_list")]
	public class SystemTradeGetRoomItemListReceive : BaseReceive
	{
		public ItemData[] item_list;
	}

	[Method(RequestMethod.POST), Uri("system_trade_exchange_coin/execute")]
	public class SystemTradeExchangeCoinExecuteReceive : BaseReceive
	{
	}

	[Method(RequestMethod.POST), Uri("system_trade_exchange_item_to_coin/execute")]
	public class SystemTradeExchangeItemToCoinExecuteReceive : BaseReceive
	{
	}
	#endregion

	#region  リクエストクラス
	public class SystemTradeGetTradeCoinListSend : BaseSend
	{
	}

	public class SystemTradeGetTradeItemListSend : BaseSend
	{
		public string trade_coin_id;
	}

	public class SystemTradeGetAvatarItemListSend : BaseSend
	{
		public string trade_coin_id;
		public uint from;
		public uint count;
		public string sort_direction;
		public string sort_key;
	}

	public class SystemTradeGetRoomItemListSend : BaseSend
	{
		public string trade_coin_id;
		public uint from;
		public uint count;
		public string sort_direction;
		public string sort_key;
	}

	public class SystemTradeExchangeCoinToItemExecuteSend : BaseSend
	{
		public string trade_coin_id;
		public string trade_item_id;
	}

	public class SystemTradeExchangeCoinExecuteSend : BaseSend
	{
		public string exchange_id;
		public uint exchange_count;
	}

	public class SystemTradeExchangeItemToCoinExecuteSend : BaseSend
	{
		public string trade_coin_id;
		public uint item_type;
		public string item_id;
		public uint item_count;
	}
	#endregion
}
