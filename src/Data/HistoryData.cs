namespace Data
{
	/// <summary>
	/// One passbook entry: when, what, how many gems or tickets, and the price paid (purchases).
	/// </summary>
	public class HistoryData
	{
		public uint created;
		public string name;
		public uint amount;
		public uint price;
	}
}
