namespace Data
{
	/// <summary>
	/// A synthesis line: count crops of event_crop_id make the normal items, or with miracle_rate % one more.
	/// </summary>
	public class EventCropSynthesisData
	{
		public string synthesis_id;
		public string event_crop_id;
		public uint count;
		public uint miracle_rate;
		public ItemData[] normal_item_list;
	}
}
