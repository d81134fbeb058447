namespace Data
{
	/// <summary>
	/// The colour number of each colourable avatar part.
	/// </summary>
	public class ColorData
	{
		public uint skin;
		public uint eye;
		public uint eyebrow;
		public uint mouth;
		public uint cheek;
		public uint mustache;
	}
}
