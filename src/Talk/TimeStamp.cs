using Common;

namespace Talk
{
	/// <summary>
	/// The dates and times the talk rows show, from the server's Unix times.
	/// </summary>
	public static class TimeStamp
	{
		public static string TimeStampMMDDHHMMSet(uint unixTime)
		{
			return unixTime.UnixToDateTime().ToString("MM/dd HH:mm");
		}

		public static string TimeStampHHMMSet(uint unixTime)
		{
			return unixTime.UnixToDateTime().ToString("HH:mm");
		}

		public static string TimeStampMMDDSet(uint unixTime)
		{
			return unixTime.UnixToDateTime().ToString("M月d日");
		}

		/// <summary>
		/// The day as yyyyMMdd, to tell where a new day begins among the messages.
		/// </summary>
		public static int TimeStampDateNumSetUint(uint unixTime)
		{
			return int.Parse(unixTime.UnixToDateTime().ToString("yyyyMMdd"));
		}
	}
}
