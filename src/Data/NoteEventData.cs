namespace Data
{
	/// <summary>
	/// The weekly note event: its id ("000000" when none runs), name, category and whether the user took part.
	/// </summary>
	public class NoteEventData
	{
		public string event_id;
		public string name;
		public uint category_id;
		public uint achieve_flag;
	}
}
