namespace Data
{
	/// <summary>
	/// A preset set of avatar items offered at registration.
	/// </summary>
	public class SetItemData
	{
		public string shop_item_id;
		public string name;
		public ItemData[] item_list;
	}
}
