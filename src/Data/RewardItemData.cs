namespace Data
{
	/// <summary>
	/// An item a reward gave: its category (ItemCategoryType), id, name and count.
	/// </summary>
	public class RewardItemData
	{
		public uint type;
		public string item_id;
		public string name;
		public uint count;
		public uint bundle_version;
		public string description;
	}
}
