namespace Data
{
	/// <summary>
	/// An animal (NPC) of the garden as the server sends it.
	/// </summary>
	public class NpcData
	{
		public string npc_id;
		public string npc_branch_id;
		public uint bundle_version;
		public string name;
		public string title;
		public uint levelup_flag;
		public uint point;
		public uint npc_role_type;
	}
}
