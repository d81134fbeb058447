namespace Data
{
	/// <summary>
	/// A saved outfit (coordinate): its items, colours, positions and thumbnail.
	/// </summary>
	public class ComboData
	{
		public uint combo_id;
		public ItemData[] item_list;
		public ColorData color_data;
		public PositionData position_data;
		public string combo_image_url;
	}
}
