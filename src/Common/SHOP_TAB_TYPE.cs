namespace Common
{
	/// <summary>
	/// Shop tabs, cast to uint and compared with an item's type: gems, avatar items (my team),
	/// room items (my room) and special items counted by number.
	/// </summary>
	public enum SHOP_TAB_TYPE
	{
		SHOP_TAB_GEM = 3,
		SHOP_TAB_MY_TEAM = 11,
		SHOP_TAB_MY_ROOM = 12,
		SHOP_TAB_SP_ITEM = 17,
	}
}
