namespace Data
{
	/// <summary>
	/// A quest: its NPC, progress (score of clear_score), reward, and the scene its link goes to. date_id is set for daily quests.
	/// </summary>
	public class QuestData
	{
		public string quest_id;
		public string date_id;
		public string name;
		public string description;
		public string link;
		public NpcData npc_data;
		public uint score;
		public uint clear_score;
		public uint item_type;
		public uint item_count;
		public string item_name;
		public RewardItemData[] reward_item_list;
		public uint achieve_flag;
		public uint receive_flag;
		public uint receive_limit_day;
	}
}
