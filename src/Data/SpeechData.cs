namespace Data
{
	/// <summary>
	/// A line an animal can say; lines with the highest sort are said first.
	/// </summary>
	public class SpeechData
	{
		public uint sort;
		public string speech;
	}
}
