namespace Data
{
	/// <summary>
	/// Today's note theme and whether the user has posted to it.
	/// </summary>
	public class NoteDailyEventData
	{
		public string name;
		public uint achieve_flag;
	}
}
