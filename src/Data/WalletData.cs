namespace Data
{
	/// <summary>
	/// The player's gems (paid and free) and coins, as the server counts them.
	/// </summary>
	public class WalletData
	{
		public uint total_gem_count;
		public uint paid_gem_count;
		public uint free_gem_count;
		public uint coin_count;
	}
}
