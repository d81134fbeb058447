namespace Data
{
	/// <summary>
	/// One avatar: its worn items with colours and positions, its profile texts, and where it stands in a room.
	/// </summary>
	public class AvatarData
	{
		public uint avatar_id;
		public string name;
		public string tweet;
		public string introduction;
		public ItemData[] item_list;
		public string[] item_id_list;
		public ColorData color_data;
		public PositionData position_data;
		public uint position_x;
		public uint position_y;
		public uint direction;
		public uint lock_flag;
	}
}
