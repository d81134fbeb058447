namespace Regist
{
	/// <summary>
	/// The height of a face part, as PartsHeightButton.heightNum numbers it.
	/// </summary>
	public enum PartsHeight
	{
		Middle = 0,
		High = 1,
		Low = 2,
	}
}
