namespace Note
{
	/// <summary>
	/// Set by the scene that loads "Note": another user's notes (otherUserFlag 1) and the tab (0 timeline, 1 greeting).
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
