namespace Room
{
	/// <summary>
	/// The directions a grid object faces (left and right swap its width and depth).
	/// </summary>
	public static class EditData_Item
	{
		public enum Direction { front, left, right, back }
	}
}
