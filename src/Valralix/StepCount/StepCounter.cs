/*
 * Defines the step-count result type and the base counter that platform subclasses extend. Get
 * stores the callback and starts a timeout coroutine, after which a subclass sends the native
 * request; the reply arrives as JSON in OnReceiveStepData, which parses it, calls the callback and
 * marks the request done. If 180 real-time seconds pass with no reply, measurement is restarted
 * and the same request is sent again.
 */
using UnityEngine;
using System;
using JsonFx.Json;
using System.Collections;

namespace Valralix.StepCount
{
	//------------------------------
	// 共通データ型

	public class StepCountInfo
	{
		public string	task_id;
		public int		step;
		public double	start;
		public double	end;
	}

	//ベースクラス
	public class StepCounter : MonoBehaviour
	{
		#region MonoBehaviour our dispatch

		static readonly float	SEC_TIMEOUT			= 180.0f;
		/// <summary>
		/// Passed, together with the GameObject name, to the native side as the target of its
		/// reply.
		/// </summary>
		protected static readonly string	CALLBACK_METHOD_NAME = "OnReceiveStepData";

		protected Action<StepCountInfo> m_callback;

		bool m_bDone;
		Coroutine	m_timeoutRoutine;
		#endregion


		public virtual void MeasurementStart()
		{
		}

		/// <summary>
		/// 端末内の計測値取得要求。
		/// 計測値を取得したらプロセスは#OnReceiveStepData(string strJson)が実行される。
		/// </summary>
		public virtual void Get( DateTime start, DateTime end, Action<StepCountInfo> callBack )
		{
			// Only one timeout runs at a time; a new Get cancels the earlier one.
			if( m_timeoutRoutine != null ) { StopCoroutine( m_timeoutRoutine ); m_timeoutRoutine = null; }
			m_callback = callBack;

			// とりあえずタイムアウト時には計測を再起動して、もう一度リクエストを投げる。
			m_timeoutRoutine = StartCoroutine( StartCheckTimeOut(
				() =>
				{
					MeasurementStart();
					Get( start, end, callBack );
				}
			) );
		}

		public virtual void Stop()
		{
			StopAllCoroutines();
		}

		protected void OnReceiveStepData( string strJson )
		{
			if( string.IsNullOrEmpty( strJson ) )
			{
				Debug.LogError( "[StepCounter] OnReceiveStepData Error!! : Json text is null or empty" );
				return;
			}

			var info = JsonReader.Deserialize<StepCountInfo>( strJson );

			if( m_callback != null ) m_callback( info );
			m_bDone = true;
		}

		IEnumerator StartCheckTimeOut( Action didTimeOut )
		{
			m_bDone = false;
			float start = Time.realtimeSinceStartup;
			// Waits the full period even after a reply; only m_bDone decides whether the retry
			// runs.
			while( (Time.realtimeSinceStartup - start) < SEC_TIMEOUT )
			{
				yield return null;
			}

			if( m_bDone == false )
			{
				Debug.Log( "[StepCounter] StartCheckTimeOut : Time out. reboot services." );
				didTimeOut();
			}
		}
	}
}
