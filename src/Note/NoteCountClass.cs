namespace Note
{
	/// <summary>
	/// NoteControlScript's counts of pooled objects (receipt) and of those in use (take out).
	/// </summary>
	public class NoteCountClass
	{
		public int normalNote;
		public int birthdayNote;
		public int directNote;
		public int noteNotice;
		public int category;
		public int comment;
		public int agree;

		public void Reset()
		{
			normalNote = 0;
			birthdayNote = 0;
			directNote = 0;
			noteNotice = 0;
		}
	}

	/// <summary>
	/// The page NoteControlScript asks for: from which entry, and how many (the pools hold 10).
	/// </summary>
	public class RequestCountClass
	{
		public uint from = 0;
		public uint count = 10;
	}
}
