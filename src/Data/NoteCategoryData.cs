namespace Data
{
	/// <summary>
	/// A category tile of the note square: the category and how many notes it holds.
	/// </summary>
	public class NoteCategoryData
	{
		public uint category_id;
		public uint note_count;
	}
}
