namespace Data
{
	/// <summary>
	/// One watering in a history list: the other user, seconds since it happened, whether both watered each other and whether the player may water back.
	/// </summary>
	public class WaterHistoryData
	{
		public uint user_id;
		public UserData user_data;
		public uint elapsed;
		public uint created;
		public uint interact_flag;
		public uint available_flag;
		public uint new_flag;
	}
}
