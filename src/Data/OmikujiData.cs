namespace Data
{
	/// <summary>
	/// Today's fortune: result_id 0 when not drawn yet, else 1 to 5.
	/// </summary>
	public class OmikujiData
	{
		public uint result_id;
		public string date_id;
	}
}
