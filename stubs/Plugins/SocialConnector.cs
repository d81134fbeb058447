/*
 * Stand-in for the SocialConnector plugin (the phone's share sheet): there is no phone here, so a
 * share only records and prints what would have been shared.
 */
namespace SocialConnector
{
	public static class SocialConnector
	{
		/// <summary>The last share: text, url and image path.</summary>
		public static string LastShare { get; private set; }

		public static void Share(string text, string url, string textureUrl)
		{
			LastShare = text + " " + url + " " + textureUrl;
			UnityEngine.Debug.Log("[SocialConnector] share: " + LastShare);
		}
	}
}
