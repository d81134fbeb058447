namespace Common
{
	/// <summary>
	/// Kind of an item (Data.ItemData.type).
	/// </summary>
	public enum ItemCategoryType
	{
		Avatar = 1,
		Interior = 2,
		Ticket = 3,
		Gem = 4,
		Coin = 5,
	}
}
