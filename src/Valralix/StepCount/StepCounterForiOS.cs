/*
 * iOS step counter that calls native functions linked into the app: MeasurementStart initialises
 * the native side only when isEnable reports support, and Get starts the base timeout, then asks
 * for the range's steps to be sent to this GameObject's OnReceiveStepData.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;
using Common;

namespace Valralix.StepCount
{
	public class StepCounterForiOS : StepCounter
	{
		#region iOS DLL import

		[DllImport ("__Internal")]
		private static extern bool isEnable();
		
		[DllImport ("__Internal")]
		private static extern void init();

		[DllImport ("__Internal")]
		private static extern void getStepData( string objName, string methodName, double startTime, double endTime );

		#endregion

		#region override


		public override void MeasurementStart()
		{
			if( isEnable() )
			{
				init();
			}
		}

		public override void Get( DateTime start, DateTime end, Action<StepCountInfo> callBack )
		{
			base.Get( start, end, callBack );
			getStepData( gameObject.name, StepCounter.CALLBACK_METHOD_NAME, start.ToUnixTime(), end.ToUnixTime() );
		}

		#endregion
	}
}
