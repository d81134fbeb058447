namespace Data
{
	/// <summary>
	/// A note category.
	/// </summary>
	public class CategoryData
	{
		public uint category_id;
		public string name;
	}
}
