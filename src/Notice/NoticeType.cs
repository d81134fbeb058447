namespace Notice
{
	/// <summary>
	/// A notice's kind (InfoData.type).
	/// </summary>
	public enum NoticeType
	{
		Text = 1,
		Image = 2,
	}
}
