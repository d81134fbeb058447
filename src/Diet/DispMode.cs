namespace Diet
{
	/// <summary>
	/// Where a diet memo is shown: the memo list, the search result, or a note.
	/// </summary>
	public enum DispMode
	{
		Memo,
		Search,
		Note,
	}
}
