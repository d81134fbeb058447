/*
 * A single item shape shared by every list that hands items out: harvests, synthesis and exchange
 * lines, login stamps and apology presents all use it, so its fields cover inventory counts
 * (total, free, count), placement (size, position, direction) and drawing flags.
 */
namespace Data
{
	/// <summary>
	/// An avatar, interior or other item as the server sends it.
	/// </summary>
	public class ItemData
	{
		public string item_id;
		public uint type;
		public string category_id;
		public string subcategory_id;
		public string name;
		public uint bundle_version;
		public uint rarity;
		public uint frame_count;
		public uint total_count;
		public uint free_count;
		public uint count;
		public uint color_flag;
		public uint lock_flag;
		public uint max_created;
		public uint size_x;
		public uint size_y;
		public uint direction;
		public uint direction_count;
		public uint position_x;
		public uint position_y;
		public uint tweak_code;
		public uint multi_image_flag;
		public uint horizontal_flip_flag;
		public uint stack_type;
		public uint left;
		public uint right;
		public uint up;
		public uint down;
	}
}
