namespace Data
{
	/// <summary>
	/// Coins an action earned: how many.
	/// </summary>
	public class CoinGainData
	{
		public uint gain_count;
	}
}
