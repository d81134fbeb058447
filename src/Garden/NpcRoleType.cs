namespace Garden
{
	/// <summary>
	/// An animal's role (npc_role_type) as the older garden screen reads it.
	/// </summary>
	public enum NpcRoleType
	{
		NONE = 0,
		OMIKUJI_BOX = 1,
	}
}
