namespace Garden
{
	/// <summary>
	/// The category of an item a reward gives (the item type numbers of ItemCategoryType).
	/// </summary>
	public enum RewardType
	{
		Gem = 3,
		Avatar = 11,
		Interior = 12,
		GachaTicket = 18,
	}
}
