using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Data;

namespace Option
{
	/// <summary>
	/// The passbooks' month filter: the latest three months, newest first.
	/// </summary>
	public static class PassbookFilter
	{
		public static List<KeyValuePair<int, int>> GetLatest3Month()
		{
			DateTime now = DateTime.Now;
			return Enumerable.Range(0, 3).Select(i => now.AddMonths(-i)).Select(d => new KeyValuePair<int, int>(d.Year, d.Month)).ToList();
		}

		/// <summary>
		/// The entries of that month (within the latest three months).
		/// </summary>
		public static HistoryData[] ExecMonth(HistoryData[] list, int month)
		{
			int year = GetLatest3Month().First(m => m.Value == month).Key;
			return (list ?? new HistoryData[0]).Where(h => { DateTime d = h.created.UnixToDateTime(); return d.Year == year && d.Month == month; }).ToArray();
		}
	}
}
