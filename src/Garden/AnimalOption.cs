namespace Garden
{
	/// <summary>
	/// What an animal's island offers besides the animal (npc_role_type): the omikuji box or the diet box.
	/// </summary>
	public enum AnimalOption
	{
		None = 0,
		Omikuji = 1,
		Diet = 2,
	}
}
