namespace Common
{
	/// <summary>
	/// Kind of an item (Data.ItemData.type).
	/// </summary>
	public enum ItemCategoryType
	{
		Gem = 3,
		Coin = 4,
		Avatar = 11,
		Interior = 12,
		Ticket = 18,
	}
}
