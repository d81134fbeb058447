namespace Option
{
	/// <summary>
	/// Set by a profile after blocking someone: the Option scene opens its block list.
	/// </summary>
	public static class BlocklistFlag
	{
		public static int blockFlag;

		public static void ReSet()
		{
			blockFlag = 0;
		}
	}
}
