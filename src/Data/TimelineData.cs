namespace Data
{
	/// <summary>
	/// One entry of a note timeline: the note and its writer.
	/// </summary>
	public class TimelineData
	{
		public uint timeline_type;
		public uint note_id;
		public NoteData note_data;
		public UserData user_data;
	}
}
