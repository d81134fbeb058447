namespace Data
{
	/// <summary>
	/// A score milestone of an event (quest_type 1001, or 1002 shown once the one before is achieved).
	/// </summary>
	public class EventQuestData
	{
		public string quest_id;
		public uint quest_type;
		public uint score;
		public uint clear_score;
		public uint achieve_flag;
		public uint receive_flag;
	}
}
