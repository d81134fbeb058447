namespace Data
{
	/// <summary>
	/// One memo of the calorie checker (a Note can be started from it): the food, its calories, a
	/// comment and when it was checked (unix time).
	/// </summary>
	public class DietMemoData
	{
		public string diet_memo_id;
		public uint calorie;
		public string diet_name;
		public string text;
		public uint created;
	}
}
