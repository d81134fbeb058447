namespace Data
{
	/// <summary>
	/// A room's layout: the placed interior items and avatars.
	/// </summary>
	public class RoomData
	{
		public ItemData[] item_list;
		public AvatarData[] avatar_list;
	}
}
