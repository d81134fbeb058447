namespace Talk
{
	/// <summary>
	/// Set by a profile before loading "Talk": open the conversation with userId at once.
	/// </summary>
	public static class TalkFlag
	{
		public static int talkFlag;
		public static uint userId;

		public static void ReSet()
		{
			talkFlag = 0;
			userId = 0;
		}
	}
}
