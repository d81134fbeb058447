namespace Notice
{
	/// <summary>
	/// How many list rows have been made.
	/// </summary>
	public class ReceiptCount
	{
		public int noticeContainer;
	}
}
