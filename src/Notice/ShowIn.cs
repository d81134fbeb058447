namespace Notice
{
	/// <summary>
	/// Where a notice popup is opened: the home screen's notices, the notice list, the push button.
	/// </summary>
	public enum ShowIn
	{
		home,
		list,
		icon,
	}
}
