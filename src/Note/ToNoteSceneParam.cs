namespace Note
{
	/// <summary>
	/// Set by the scene that loads "Note": whose note and which tab or post to start with.
	/// </summary>
	public static class ToNoteSceneParam
	{
		public static INoteParam data { get; set; }
	}
}
