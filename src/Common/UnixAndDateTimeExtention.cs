using System;

namespace Common
{
	/// <summary>
	/// Unix time (seconds since 1970-01-01 UTC, as the server sends dates) to local DateTime and back.
	/// </summary>
	public static class UnixAndDateTimeExtention
	{
		private static readonly DateTime _UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static DateTime UnixToDateTime(this uint unixTime)
		{
			return _UNIX_EPOCH.AddSeconds(unixTime).ToLocalTime();
		}

		public static long ToUnixTime(this DateTime dateTime)
		{
			return (long)(dateTime.ToUniversalTime() - _UNIX_EPOCH).TotalSeconds;
		}
	}
}
