namespace Data
{
	/// <summary>
	/// A login stamp card (type 1 beginner, 2 spot, 3 daily): the reward of each stamp in order,
	/// how many are stamped, and when the next can be received (second_to_receive is 0 when it can
	/// be now; next_receivable_date is 0 once the card is full).
	/// </summary>
	public class LoginStampData
	{
		public string login_stamp_id;
		public uint type;
		public string name;
		public ItemData[] item_list;
		public uint received_count;
		public uint next_receivable_date;
		public uint second_to_receive;
	}
}
