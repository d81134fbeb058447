using System;
using Common;

namespace Note
{
	/// <summary>
	/// Unix times (as the server sends them) for posts and their shown dates.
	/// </summary>
	public static class TimeStamp
	{
		public static uint UnixTimeStamp()
		{
			return GetUnixTime(GameTime.SharedInstance.Now);
		}

		public static uint GetUnixTime(DateTime dateTime)
		{
			return (uint)dateTime.ToUnixTime();
		}

		public static string TimeStampSet(uint unixTime)
		{
			return unixTime.UnixToDateTime().ToString("yyyy.MM.dd HH:mm");
		}
	}
}
