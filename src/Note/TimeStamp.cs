using System;
using Common;

namespace Note
{
	/// <summary>
	/// Unix times (as the server sends them) for posts and their shown dates (Note, Notice and Talk).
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

		public static string BirthdayTimeStampSet(uint unixTime)
		{
			return unixTime.UnixToDateTime().ToString("M月d日");
		}

		/// <summary>
		/// A notice's date: how long ago (elapsed seconds) within a day, else the date.
		/// </summary>
		public static string NoteNoticeTimeStampSet(uint unixTime, uint elapsed)
		{
			if (elapsed < 60) return "たった今";
			if (elapsed < 3600) return (elapsed / 60) + "分前";
			if (elapsed < 86400) return (elapsed / 3600) + "時間前";
			return TimeStampSet(unixTime);
		}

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
