namespace Data
{
	/// <summary>
	/// A user who agreed with a note, and when.
	/// </summary>
	public class AgreeUserData
	{
		public uint user_id;
		public UserData user_data;
		public uint created;
	}
}
