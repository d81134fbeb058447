namespace Data
{
	/// <summary>
	/// The height of each movable face part (0 middle, 1 high, 2 low).
	/// </summary>
	public class PositionData
	{
		public uint eye;
		public uint eyebrow;
		public uint nose;
		public uint mouth;
		public uint cheek;
	}
}
