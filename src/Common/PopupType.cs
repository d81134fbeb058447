namespace Common
{
	/// <summary>
	/// Button layout of Popup.Show.
	/// </summary>
	public enum PopupType
	{
		OK,
		OK_Cancel,
	}
}
