namespace Data
{
	/// <summary>
	/// An exchange line: count crops of event_crop_id for the exchange items.
	/// </summary>
	public class EventCropExchangeData
	{
		public string exchange_id;
		public string event_crop_id;
		public uint count;
		public ItemData[] exchange_item_list;
	}
}
