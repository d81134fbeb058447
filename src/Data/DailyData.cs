namespace Data
{
	/// <summary>
	/// One day of the pedometer history: steps and the coins they earned.
	/// </summary>
	public class DailyData
	{
		public string date_id;
		public uint step_count;
		public uint coin_count;
	}
}
