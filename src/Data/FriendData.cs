namespace Data
{
	/// <summary>
	/// A friend with a new birthday note.
	/// </summary>
	public class FriendData
	{
		public UserData user_data;
		public uint note_type;
		public uint note_id;
	}
}
