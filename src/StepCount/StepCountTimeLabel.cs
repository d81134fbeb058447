/*
 * Turns DateTime values into Japanese labels for the step screens: a year-month header and a full
 * date with a one-kanji weekday. No number is zero-padded.
 */
using System;

namespace StepCount
{
    public class StepCountTimeLabel
    {
        // UNIX時間を時刻へ
        private static DateTime FromUnixTime(UInt32 ut)
        {
            // Adds the seconds to the Unix epoch and converts to local time; ToLocalTime treats
            // the unspecified Kind as UTC, so 86400 gives the local time of the next UTC midnight.
            return new DateTime(1970, 1, 1).AddSeconds(ut).ToLocalTime();
        }

        // 文字列化
        // 年月ラベル
        public static string HeaderMonth(DateTime dateTime)
        {
            return dateTime.Year + "年" + dateTime.Month + "月";
        }
        // 日時リストラベル
        public static string ListItemDate(DateTime dateTime)
        {
            // Month 3 and day 5 appear as 3月5日, followed by a space and the weekday kanji in
            // parentheses.
            return dateTime.Year + "年" + dateTime.Month + "月" + dateTime.Day + "日 (" + GetDayOfWeek(dateTime.DayOfWeek) + ")";
        }
        private static string GetDayOfWeek(DayOfWeek dow)
        {
            switch (dow)
            {
                case DayOfWeek.Sunday: return "日";
                case DayOfWeek.Monday: return "月";
                case DayOfWeek.Tuesday: return "火";
                case DayOfWeek.Wednesday: return "水";
                case DayOfWeek.Thursday: return "木";
                case DayOfWeek.Friday: return "金";
                case DayOfWeek.Saturday: return "土";
                // Only a value outside the seven defined days reaches this branch.
                default:
                    UnityEngine.Debug.LogError("DayOfWeekError");
                    return "(日)";
            }
        }
    }
}
