namespace Data
{
	/// <summary>
	/// One gacha ticket the player holds, until its expire_date (Unix seconds).
	/// </summary>
	public class GachaTicketData
	{
		public string gacha_ticket_id;
		public string name;
		public string description;
		public uint bundle_version;
		public uint expire_date;
	}

	/// <summary>
	/// The gacha tickets the player holds.
	/// </summary>
	public class GachaTicketWalletData
	{
		public GachaTicketData[] gacha_ticket_list;
	}
}
