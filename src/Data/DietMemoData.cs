namespace Data
{
	/// <summary>
	/// One memo of the calorie checker (a Note can be started from it).
	/// </summary>
	public class DietMemoData
	{
		public uint diet_memo_id;
		public string diet_name;
		public uint calorie;
		public string text;
		public uint created;
	}
}
