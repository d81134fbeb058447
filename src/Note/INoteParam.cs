namespace Note
{
	/// <summary>
	/// What a scene hands to the Note scene: whose notes, which tab, and what to post.
	/// </summary>
	public interface INoteParam
	{
		uint UserId { get; }
		NoteTabType Tab { get; }
		NoteBootType BootType { get; }
		bool IsExist();
		void SetDidAddNote<T>(System.Action<T> didLoad) where T : Data.BaseReceive;
		System.Action<T> GetDidAddNote<T>() where T : Data.BaseReceive;
	}

	public enum NoteTabType
	{
		Timeline,
		Greeting,
	}

	public enum NoteBootType
	{
		Normal,
		Closet,
		Room,
		Omikuji,
		Diet,
		StepCount,
	}

	/// <summary>
	/// The parameter the next Note scene starts with.
	/// </summary>
	public static class ToNoteSceneParam
	{
		public static INoteParam data { get; set; }
	}
}
