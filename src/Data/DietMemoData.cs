namespace Data
{
	/// <summary>
	/// One diet memo: what was eaten, its calories, a note and when.
	/// </summary>
	public class DietMemoData
	{
		public uint diet_memo_id;
		public uint calorie;
		public string diet_name;
		public string text;
		public uint created;
	}
}
