/*
 * Stand-in for the share-sheet plugin: instead of opening the phone's share sheet it prints what
 * would be shared and keeps the last share.
 */
namespace SocialConnector
{
	public static class SocialConnector
	{
		public static string LastText, LastUrl, LastImagePath;

		public static void Share(string text, string url, string imagePath)
		{
			LastText = text;
			LastUrl = url;
			LastImagePath = imagePath;
			System.Console.WriteLine("[share sheet] " + text + " " + imagePath);
		}
	}
}
