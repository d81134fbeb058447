namespace Note
{
	/// <summary>
	/// Whose notes the Note scene opens on (0: the player's own) and on which tab (0: timeline, 1: greetings).
	/// </summary>
	public static class LoadOtherUserID
	{
		public static uint otherUserID;
		public static int otherUserFlag;
		public static int otherUserTab;

		public static void ReSet()
		{
			otherUserID = 0;
			otherUserFlag = 0;
			otherUserTab = 0;
		}
	}
}
