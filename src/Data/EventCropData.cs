namespace Data
{
	/// <summary>
	/// A crop of an event and how many the player holds.
	/// </summary>
	public class EventCropData
	{
		public string event_crop_id;
		public string name;
		public uint count;
	}
}
