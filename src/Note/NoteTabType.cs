namespace Note
{
	/// <summary>
	/// The tab the Note scene opens on.
	/// </summary>
	public enum NoteTabType
	{
		Timeline = 0,
		Greeting = 1,
	}
}
