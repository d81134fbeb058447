namespace Common
{
	/// <summary>
	/// Which screen the menu (MenuManager) is shown on.
	/// </summary>
	public enum MenuType
	{
		Home,
		MyRoom,
		FriendRoom,
		MyGarden,
		FriendGarden,
		Play,
	}

	/// <summary>
	/// Kind of the running event (event_type of the menu's global state).
	/// </summary>
	public enum RunningEventType
	{
		Claming = 1,
		Synthesis = 2,
	}

	/// <summary>
	/// Which screen an exchange popup serves; also part of its prefab's path.
	/// </summary>
	public enum BuyItemPopupType
	{
		CoinShop,
		SystemTrade,
	}

	/// <summary>
	/// Which screen a price button serves; also part of its prefab's path.
	/// </summary>
	public enum PriceButtonType
	{
		CoinShop,
		SystemTrade,
	}

	/// <summary>
	/// Repeat interval of a local notification.
	/// </summary>
	public enum LocalNotificationInterval
	{
		Week,
		Day,
		Hour,
		Minute,
		Second,
	}

	/// <summary>
	/// Which clothes an avatar is shown in; the number is the user id asked for (0: the player).
	/// </summary>
	public enum CLifeDressType
	{
		Normal = 0,
	}

	/// <summary>
	/// How the share sheet offers a screenshot (passed as ShareSpriteSNS.Exec's int postType).
	/// </summary>
	public static class ShareSpriteSNSType
	{
		public const int ShowAll = 0;
	}
}
