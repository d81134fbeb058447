/*
 * A plain holder with no methods for one player's profile; the server's reply fills its public
 * fields.
 */
namespace Data
{
	/// <summary>
	/// A player's profile as the server sends it, with its visibility settings and options.
	/// </summary>
	public class UserData
	{
		public uint user_id;
		public string uid;
		public string name;
		public string tweet;
		public string introduction;
		/// <summary>
		/// Avatar picture file names; UserImageData carries only the right one.
		/// </summary>
		public string right_image_filename;
		public string left_image_filename;
		/// <summary>
		/// Flags about this profile as the player sees it: their own, a friend, or an NPC.
		/// </summary>
		public uint self_flag;
		public uint friend_flag;
		public uint npc_flag;
		public uint beginner_flag;
		public uint omikuji_flag;
		public uint water_flag;
		/// <summary>
		/// Whether a friend request is pending in either direction between the player and this
		/// user.
		/// </summary>
		public uint request_sent_flag;
		public uint request_received_flag;
		public uint zodiac;
		public uint birth_month;
		public uint birth_day;
		public uint birthday_flag;
		public uint generation;
		public uint job;
		public uint blood_type;
		public string hobby;
		/// <summary>
		/// Each *_open_type pairs with the profile field of the same stem and sets that field's
		/// visibility.
		/// </summary>
		public uint birthday_open_type;
		public uint zodiac_open_type;
		public uint generation_open_type;
		public uint job_open_type;
		public uint blood_type_open_type;
		public uint hobby_open_type;
		public uint seek_friend_flag;
		public uint allow_random_visit_flag;
		public uint prefer_close_start_flag;
		/// <summary>
		/// pn_* fields are push-notice switches, like those in UpdateList and TalkOptionData.
		/// </summary>
		public uint pn_friend_request_flag;
		public uint pn_friend_accept_flag;
		public uint pn_garden_water_flag;
		public uint name_editable_flag;
		public uint name_modified;
		public uint login_count;
		public uint created;
		public uint elapsed_days;
		public string note;
		public uint favorite_flag;
		public uint new_flag;
		public uint login_flag;
	}
}
