/*
 * Stand-in for the NCMB push-notification SDK: the device token the game sends at login, and no
 * delivery. Not the SDK's code.
 */
using UnityEngine;

namespace NCMB
{
	public class NCMBManager : MonoBehaviour
	{
		/// <summary>
		/// The push token this device registered; the stand-in device has a fixed one.
		/// </summary>
		public static string _token = "standin-push-token";

		public delegate void OnNotificationReceivedDelegate(NCMBPushPayload payload);

		/// <summary>
		/// Raised for a push that arrives while the game runs; the stand-in delivers none.
		/// </summary>
		public static event OnNotificationReceivedDelegate onNotificationReceived = delegate { };
	}

	/// <summary>
	/// A received push: its JSON data.
	/// </summary>
	public class NCMBPushPayload
	{
		public string Data;
	}
}
