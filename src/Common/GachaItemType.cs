namespace Common
{
	/// <summary>
	/// Kind of a gacha or shop item (GachaItemData.type, ShopItemData.item_type): the numbers of
	/// ItemCategoryType.
	/// </summary>
	public enum GachaItemType
	{
		TEMPOTEST = 2,
		Piece = 11,
		AVATAR_ITEM = 11,
		Interior = 12,
	}

	/// <summary>
	/// Draws in one go (ShopGachaData.gacha_count).
	/// </summary>
	public enum GachaCountType
	{
		OneTimes = 1,
		ElevenTimes = 11,
	}
}
