using System;

namespace Valralix.StepCount
{
	/// <summary>
	/// One day's steps and the coins they earned.
	/// </summary>
	public struct DateAndStepCount
	{
		public DateTime date;
		public int step;
		public int coin;
	}
}
