/*
 * Android step counter that drives a Java plugin through static calls on one AndroidJavaObject
 * created in MeasurementStart, so that call must come before Get, Stop, AddSchedule or ClearCache.
 * Get starts the base timeout, then asks the plugin asynchronously, with a fresh GUID as task id,
 * to reply to this GameObject's OnReceiveStepData.
 */
using UnityEngine;
using System;
using Common;

namespace Valralix.StepCount
{
	public class StepCounterForAndroid : StepCounter
	{
		AndroidJavaObject m_androidJavaObj;

		public bool IsRunning
		{
			get
			{
				return m_androidJavaObj != null ? m_androidJavaObj.CallStatic<bool>( "IsRunning" ) : false;
			}
		}

		#region override


		public override void MeasurementStart()
		{
			m_androidJavaObj = new AndroidJavaObject( "com.valralix.androidstep.AndroidStep" );
			m_androidJavaObj.CallStatic( "startStepCount", 60, StepCountManager.DAY_CACHE_LIMIT );
		}

		public override void Get( DateTime start, DateTime end, Action<StepCountInfo> callBack )
		{
			base.Get( start, end, callBack );

			var taskID = System.Guid.NewGuid().ToString();
			m_androidJavaObj.CallStatic( "getStepDataAsync", this.gameObject.name, CALLBACK_METHOD_NAME, taskID, (double)start.ToUnixTime(), (double)end.ToUnixTime() );
		}

		public override void Stop()
		{
			base.Stop();
			m_androidJavaObj.CallStatic( "stopStepCount" );
		}
		#endregion

		public void AddSchedule( DateTime time )
		{
			m_androidJavaObj.CallStatic<string>( "addSchedule", (double)time.ToUnixTime() );
		}

		public void ClearCache()
		{
			m_androidJavaObj.CallStatic( "clearCache" );
		}
	}
}
