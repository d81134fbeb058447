/*
 * Converts server daily records (a date id string plus step and coin counts) into one month of
 * DateAndStepCount entries with parsed start and end dates. It also turns such entries back into
 * UpdateData for sending. The two directions differ: coins are kept on the way in but dropped on
 * the way out.
 */
using System;
using System.Collections.Generic;
using Common;
using Data;
using Valralix.StepCount;

namespace StepCount
{
    public class MonthlyStepData
    {
        public MonthlyStepData(string startDateId, string endDateId, DailyData[] array)
        {
            StartDate = startDateId.StrIdToDateTime();
            EndDate = endDateId.StrIdToDateTime();
            m_dailyInfoList.Clear();
            // Entries keep the order of the incoming array, and a null array throws here. The int
            // casts are unchecked, so an out-of-range count does not throw.
            foreach (var val in array)
            {
                m_dailyInfoList.Add(new DateAndStepCount()
                {
                    date = val.date_id.StrIdToDateTime(),
                    step = (int)val.step_count,
                    coin = (int)val.coin_count
                });
            }
        }

        public DateTime StartDate { get; private set; }
        public DateTime EndDate { get; private set; }
        /// <summary>
        /// Each read builds a new array, so callers cannot change the stored list, and each read
        /// inside a loop makes another copy.
        /// </summary>
        public DateAndStepCount[] DailyInfoList { get { return m_dailyInfoList.ToArray(); } }
        private List<DateAndStepCount> m_dailyInfoList = new List<DateAndStepCount>();
    }

    public static class UpdateDataArrayExtention
    {
        /// <summary>
        /// Keeps input order and copies only date and steps; a negative step wraps to a large uint
        /// under the unchecked cast.
        /// </summary>
        public static Data.UpdateData[] ToUpdateDataArray(this DateAndStepCount[] array)
        {
            var list = new List<Data.UpdateData>();
            foreach (var val in array)
            {
                list.Add(new UpdateData()
                {
                    date_id = val.date.ToStrId(),
                    step_count = (uint)(val.step)
                });
            }
            return list.ToArray();
        }
    }
}
