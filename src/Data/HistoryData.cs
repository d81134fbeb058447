namespace Data
{
	/// <summary>
	/// A history entry: a notification of the note (someone agreed, commented, replied or wrote on
	/// the greeting board), or a passbook entry (when, what, how many gems or tickets, the price paid).
	/// </summary>
	public class HistoryData
	{
		public uint user_id;
		public uint note_type;
		public uint note_id;
		public uint new_flag;
		public uint agree_flag;
		public uint reply_flag;
		public UserData user_data;
		public uint created;
		public uint elapsed;
		public string name;
		public uint amount;
		public uint price;
	}
}
