namespace Data
{
	/// <summary>
	/// The note values View_Note_Input reads from Data; the same as Note.NoteDefine's.
	/// </summary>
	public static class NoteDefine
	{
		public static readonly uint TRUE = Note.NoteDefine.TRUE;
		public static readonly string TEXT_NOTE_INPUT_ERROR = Note.NoteDefine.TEXT_NOTE_INPUT_ERROR;
		public static readonly string TEXT_COMMENT_INPUT_ERROR = Note.NoteDefine.TEXT_COMMENT_INPUT_ERROR;
		public static readonly string TEXT_NO_TEXT_INPUT_ERROR = Note.NoteDefine.TEXT_NO_TEXT_INPUT_ERROR;
	}
}
