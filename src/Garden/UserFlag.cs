namespace Garden
{
	/// <summary>
	/// Values of the user flags the older garden screen compares: omikuji_flag (0 = not drawn today).
	/// </summary>
	public static class UserFlag0
	{
		public enum Omikuji
		{
			NOT_USE = 0,
			USED = 1,
		}
	}

	/// <summary>
	/// Values of self_flag (1 = the player's own data).
	/// </summary>
	public static class UserFlag1
	{
		public enum Self
		{
			OTHER = 0,
			SELF = 1,
		}
	}
}
