namespace Data
{
	/// <summary>
	/// A trade coin the player holds ("000001" star pieces, "000002" star grains).
	/// </summary>
	public class TradeCoinData
	{
		public string trade_coin_id;
		public uint count;
	}
}
