namespace Data
{
	/// <summary>
	/// An event as event/get sends it: type 1 collects a score, type 2 synthesizes crops; status 2 when it has ended.
	/// </summary>
	public class EventDetailData
	{
		public string event_id;
		public uint event_type;
		public uint event_status;
		public uint bundle_version;
		public uint participation_flag;
		public EventCropData[] event_crop_list;
		public EventQuestData[] event_quest_list;
		public EventCropSynthesisData[] event_crop_synthesis_list;
		public EventCropExchangeData[] event_crop_exchange_list;
	}
}
