/*
 * Stand-in for the Adjust analytics SDK: events are made and tracked, and nothing is recorded or sent.
 */
namespace com.adjust.sdk
{
	public class AdjustEvent
	{
		public string EventToken { get; private set; }

		public AdjustEvent(string eventToken)
		{
			EventToken = eventToken;
		}
	}

	public static class Adjust
	{
		public static void trackEvent(AdjustEvent adjustEvent)
		{
		}
	}
}
