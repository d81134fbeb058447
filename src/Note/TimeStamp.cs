using System;
using Common;

namespace Note
{
	/// <summary>
	/// Unix times for posts, and the date text shown beside them.
	/// </summary>
	public static class TimeStamp
	{
		public static uint UnixTimeStamp()
		{
			return GetUnixTime(DateTime.Now);
		}

		public static uint GetUnixTime(DateTime dateTime)
		{
			return (uint)dateTime.ToUnixTime();
		}

		public static string TimeStampSet(uint unixTime)
		{
			return unixTime.UnixToDateTime().ToString("yyyy/MM/dd HH:mm");
		}
	}
}
