namespace Data
{
	/// <summary>
	/// A theme talk as the server sends it. The theme-talk replies hold it; no screen reads its
	/// fields.
	/// </summary>
	public class ThemetalkData
	{
	}
}
