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

		/// <summary>
		/// A server date id ("yyyyMMdd", or "yyyyMM" for a month) to local midnight.
		/// </summary>
		public static DateTime StrIdToDateTime(this string strId)
		{
			return DateTime.ParseExact(strId, strId.Length == 6 ? "yyyyMM" : "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The server's date id of the day, or of the month when bMonth.
		/// </summary>
		public static string ToStrId(this DateTime dateTime, bool bMonth = false)
		{
			return dateTime.ToString(bMonth ? "yyyyMM" : "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Whole days from start's day to this day.
		/// </summary>
		public static int GetDays(this DateTime dateTime, DateTime start)
		{
			return (dateTime.Date - start.Date).Days;
		}
	}
}
