namespace Data
{
	/// <summary>
	/// The day's omikuji: its date and result (0: not drawn yet).
	/// </summary>
	public class OmikujiData
	{
		public string date_id;
		public uint result_id;
	}
}
