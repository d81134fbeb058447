/*
 * One note as note/get and the note square's lists return it: the author plus a counterpart user,
 * the agree and comment totals beside their new_ counts, the latest comment copied in with its
 * author, and the omikuji, diet memo or pedometer content a post can attach.
 */
namespace Data
{
	/// <summary>
	/// A note (normal 1, birthday 3, greeting 4) with its counts, latest comment and attached content.
	/// </summary>
	public class NoteData
	{
		public uint note_id;
		public uint note_type;
		public uint user_id;
		public uint category_id;
		public uint access_type;
		public uint comment_flag;
		public uint new_flag;
		public uint agree_flag;
		public uint hard_limit_flag;
		public uint comment_count;
		public uint agree_count;
		public uint new_agree_count;
		public uint new_comment_count;
		public string note_description;
		public string attached_image_url;
		public string latest_comment;
		public uint latest_comment_id;
		public uint latest_comment_user_id;
		public uint latest_comment_created;
		public UserData user_data;
		public UserData counterpart_user_data;
		public UserData latest_comment_user_data;
		public uint created;
		public uint modified;
		public OmikujiData omikuji_data;
		public DietMemoData diet_memo_data;
		public DailyData pedometer_daily_data;
	}
}
