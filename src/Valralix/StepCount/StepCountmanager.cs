/*
 * Keeps one persistent step-count service and turns its raw results into per-day counts. Awake
 * creates a StepCountInquirer, which picks the platform counter and hands it queued requests one
 * at a time from its Update, so every query goes through Get and is answered in request order.
 * Measurement depends on two PlayerPrefs flags, device and app, both on by default; the device
 * flag is refreshed by a one-minute probe after the TitleCaution-to-Title scene change and on each
 * resume. Public helpers fetch single days, recent days or today, repeat today's query every 40
 * seconds, and convert steps to distance and calories.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Valralix.StepCount
{
	public class StepCountManager : ViewBase
	{
		#region const

		/// <summary>
		/// Days of history kept; also passed to the Android plugin and used by GetLastFewDay to
		/// limit how far back it reads.
		/// </summary>
		public static readonly int	DAY_CACHE_LIMIT	= 7;

		#endregion
		#region Static Public Property

		/// <summary>
		/// Set by the first instance's Awake; later instances leave it unchanged.
		/// </summary>
		public static StepCountManager SharedInstance
		{
			get;
			private set;
		}

		#endregion
		#region Public Property

		//端末連携・アプリ内連携を両方ONにすることで計測値が取れるようになるので、取得可能フラグを定義
		public bool IsPermanentEnable
		{
			get
			{
				return IsEnableDevice && IsEnableApp;
			}
		}
		public bool IsEnableDevice
		{
			get
			{
				// A missing key reads as 1, so the device flag is on until a check stores
				// otherwise.
				return PlayerPrefs.GetInt( PPKEY_ENABLE_STEPCNT_DEVICE, 1 ) > 0;	//デフォルトON
			}
			private set
			{
				PlayerPrefs.SetInt( PPKEY_ENABLE_STEPCNT_DEVICE, (value ? 1 : 0) );
			}
		}

		#endregion
		#region Public Event

		/// <summary>
		/// Raised at the end of each device check with the stored device flag.
		/// </summary>
		public event Action<bool>	DidCheckDevice;

		#endregion
		#region Public Method





		/// <summary>
		/// Uses a 72 cm stride: 1000 steps are 72000 cm, 720 m, 0.72 km.
		/// </summary>
		public float GetKmDistance( int stepCnt )
		{
			float strideCm      = 72.0f;
			float strideMeter   = (stepCnt * strideCm) / 100;
			float distance      = (strideMeter / 1000);
			return distance;
		}

		/// <summary>
		/// 55 kcal per km: 1000 steps give 0.72 km and 39.6 kcal.
		/// </summary>
		public float GetKcalBurned( int stepCnt )
		{
			var kcal	= 55.0f;
			var km		= GetKmDistance( stepCnt );
			return( kcal * km );
		}

		/// <summary>
		/// Start is clamped to DAY_CACHE_LIMIT + 1 days before today, then one request per day is
		/// sent, going back from yesterday. Results are appended as they arrive and the callback
		/// fires once their count reaches days; with days zero or less it gets an empty array at
		/// once.
		/// </summary>
		public void GetLastFewDay( DateTime start, Action<DateAndStepCount[]> callback )
		{
			var rtnList = new List<DateAndStepCount>();
			var limit	= GameTime.SharedInstance.Today.AddDays( -(DAY_CACHE_LIMIT + 1) );	//今日のデータが取得できないので+1
			if( start < limit ) start = limit;
			int days	= GameTime.SharedInstance.Now.GetDays( start );
			if( days <= 0 )
			{
				callback.Invoke( rtnList.ToArray() );
				return;
			}

			var date = GameTime.SharedInstance.Now;
			for( int i = 0; i < days; i++ )
			{
				date = date.AddDays( -1.0d );
				GetToThisDate( date, ( info ) =>
				{
					rtnList.Add( info );
					if( rtnList.Count >= days ) callback.Invoke( rtnList.ToArray() );
				});
			}
		}

		/// <summary>
		/// Queries the whole calendar day of date, from midnight to 23:59:59.999, ignoring its time
		/// of day.
		/// </summary>
		public void GetToThisDate( DateTime date, Action<DateAndStepCount> callback )
		{
			var start	= new DateTime( date.Year, date.Month, date.Day );
			var end		= start.AddHours( 23 ).AddMinutes( 59 ).AddSeconds( 59 ).AddMilliseconds( 999 );

			Get( start, end, ( res ) =>
			{
				callback.Invoke( res.ToDateAndStepInfo() );
			});
		}

		public void GetToToday( Action<DateAndStepCount> callback )
		{
			Get( GameTime.SharedInstance.Today, GameTime.SharedInstance.Now, ( res ) =>
			{
				callback.Invoke( res.ToDateAndStepInfo() );
			});
		}

		/// <summary>
		/// Replaces any running repeat; the StopRepeat call also resets the running total.
		/// </summary>
		public void RepeatGetToDate( Action<DateAndStepCount> callback )
		{
			StopRepeat();
			m_routineRepeatGet = StartCoroutine( RepeatGetProc( callback ) );
		}

		IEnumerator RepeatGetProc( Action<DateAndStepCount> callback )
		{
			bool bLoading = false;
			var waitSec = new WaitForSeconds( 40.0f );

			while( true )
			{
				bLoading = true;
				Debug.Log( "[StepCountManager] RepeatGetProc run." );
				// Once the stored start falls before today's midnight, the range restarts at
				// midnight and the total resets to zero.
				if( m_lastGetToTodayTime < GameTime.SharedInstance.Today )
				{
					m_lastGetToTodayTime	= GameTime.SharedInstance.Today;
					m_todayStep				= 0;
				}

				// Each request covers only the time since the previous reply's end, so its steps
				// add to m_todayStep and the callback receives the day's total, e.g. 1200 then 300
				// gives 1500; the 40-second wait starts only after the reply.
				Get( m_lastGetToTodayTime, GameTime.SharedInstance.Now, ( res ) =>
				{
					var info = res.ToDateAndStepInfo();
					m_todayStep += info.step;

					info.step = m_todayStep;
					callback.Invoke( info );

					m_lastGetToTodayTime = (Common.UnixAndDateTimeExtention.UnixToDateTime( (uint)res.end ));
					bLoading = false;
				});
				while( bLoading ) yield return null;
				yield return waitSec;
			}
		}

		/// <summary>
		/// Resets the range start to today's midnight and the total to zero, so the next repeat
		/// counts the whole day again.
		/// </summary>
		public void StopRepeat()
		{
			if( m_routineRepeatGet != null ) StopCoroutine( m_routineRepeatGet );
			m_routineRepeatGet			= null;
			m_lastGetToTodayTime		= GameTime.SharedInstance.Today;
			m_todayStep					= 0;
		}

		/// <summary>
		/// Starts the platform counter and stores the app flag as on; MeasurementStop clears queued
		/// requests and stores it as off.
		/// </summary>
		public void MeasurementStart()
		{
			m_inquirer.MeasurementStart();
			IsEnableApp = true;
		}

		public void MeasurementStop()
		{
			StopRepeat();
			m_inquirer.Stop();
			IsEnableApp = false;
		}

		//------------------------------
		// ViewBase
		public override void Dispose()
		{
			SceneManager.sceneLoaded -= CallbackChangeScene;
			base.Dispose();
		}

		#endregion
		#region Private Method

		void Get( DateTime start, DateTime end, Action<StepCountInfo> callback = null )
		{
			m_inquirer.Request( start, end, callback );
		}

		void CheckEnableDevice()
		{
			m_inquirer.CheckEnableSpecificDevice( SwitchEnableDevice );
		}

		/// <summary>
		/// bEnable is the probe result. A device turning on while the app flag is off also turns
		/// the app flag on; turning off stops the repeat and clears the queue. Measurement restarts
		/// only when the two flags move from not both on to both on.
		/// </summary>
		void SwitchEnableDevice( bool bEnable )
		{
			bool wasPermanentEnable = IsPermanentEnable;

			if( IsEnableDevice == false && bEnable == true && IsEnableApp == false )
			{
				IsEnableApp = true;
			}

			if( bEnable == false )
			{
				StopRepeat();
				m_inquirer.Stop();
			}

			IsEnableDevice = bEnable;

			if( wasPermanentEnable == false && IsPermanentEnable == true )
			{
				m_inquirer.MeasurementStart();
			}

			if( DidCheckDevice != null )
			{
				DidCheckDevice( IsEnableDevice );
			}
		}

		/// <summary>
		/// A second instance returns here without registering, leaving SharedInstance pointing at
		/// the first one.
		/// </summary>
		void Awake()
		{
			if( SharedInstance != null ) return;

			m_inquirer = gameObject.GetOrAddComponent<StepCountInquirer>();
			m_inquirer.Init();
			m_inquirer.MeasurementStart();

			DontDestroyOnLoad( gameObject );
			SharedInstance = this;
			SceneManager.sceneLoaded += CallbackChangeScene;
		}

		/// <summary>
		/// Probes the device once, on the first Title load directly after TitleCaution, then stops
		/// listening.
		/// </summary>
		void CallbackChangeScene( Scene scene, LoadSceneMode mode )
		{
			if( scene.name == "TitleCaution" )
			{
				m_prevSceneName = scene.name;
				return;
			}

			if( m_prevSceneName == "TitleCaution" && scene.name == "Title" )
			{
				CheckEnableDevice();
				m_prevSceneName = null;
				SceneManager.sceneLoaded -= CallbackChangeScene;
			}
		}

		/// <summary>
		/// Each resume from pause runs the device probe again.
		/// </summary>
		void OnApplicationPause( bool bPause )
		{
			if( bPause == false )
			{
				Debug.Log( "[StepCountManager] OnApplicationPause :" + bPause );
				CheckEnableDevice();
			}
		}

		/// <summary>
		/// Private, unlike the device flag; also reads as on while unset.
		/// </summary>
		bool IsEnableApp
		{
			get
			{
				return PlayerPrefs.GetInt( PPKEY_ENABLE_STEPCNT_APP, 1 ) > 0;	//デフォルトON
			}
			set
			{
				PlayerPrefs.SetInt( PPKEY_ENABLE_STEPCNT_APP, ( value ? 1 : 0 ) );
			}
		}


		#endregion
		#region Private Field

		//フラグの初期値はデバイス・アプリ共にtrue
		readonly string							PPKEY_ENABLE_STEPCNT_DEVICE = "ENABLE_STEP_COUNT_DEVICE";
		readonly string							PPKEY_ENABLE_STEPCNT_APP = "ENABLE_STEP_COUNT_APP";

		DateTime								m_lastGetToTodayTime;	//本日分取得時の終端点
		int										m_todayStep;			//都度計測時のカウンタ値
		Coroutine								m_routineRepeatGet;
		string					m_prevSceneName;
		StepCountInquirer		m_inquirer;

		#endregion

		/// <summary>
		/// Serialises step queries: on Android and iOS, Request and CheckEnableSpecificDevice
		/// enqueue, and Update hands the next query to the counter only after the previous callback
		/// has run. On other platforms both answer at once, with a zero-step result or true.
		/// </summary>
		class StepCountInquirer : MonoBehaviour
		{
			struct InquierContainer
			{
				public DateTime start;
				public DateTime end;
				public Action<StepCountInfo> callback;
			}

			public void Init()
			{
				switch( Application.platform )
				{
				case RuntimePlatform.Android:
					m_counter = gameObject.GetOrAddComponent<StepCounterForAndroid>();
					break;
				case RuntimePlatform.IPhonePlayer:
					m_counter = gameObject.GetOrAddComponent<StepCounterForiOS>();
					break;
				default:
					m_counter = gameObject.GetOrAddComponent<StepCounter>();
					break;
				}
			}

			public void MeasurementStart()
			{
				if( m_counter == null ) return;
				m_counter.MeasurementStart();
			}

			/// <summary>
			/// Pending requests are dropped without their callbacks being called.
			/// </summary>
			public void Stop()
			{
				if( m_counter == null ) return;
				m_queue.Clear();
				m_bLoading = false;
				m_counter.Stop();
			}

			public void CheckEnableSpecificDevice( Action<bool> result )
			{
				if( m_counter == null ) return;

				if( Application.platform == RuntimePlatform.Android ||
					Application.platform == RuntimePlatform.IPhonePlayer )
				{
					var now = GameTime.SharedInstance;
					InquierContainer container;
					container.start	= now.Now.AddMinutes( -1 );
					container.end	= now.Now;
					container.callback = ( info ) => 
					{
						// A step value of zero or more counts as the device being usable.
						result( info.step >= 0 );
					};
					m_queue.Enqueue( container );
				}
				else
				{
					result( true );
				}
			}

			public void Request( DateTime start, DateTime end, Action<StepCountInfo> callback )
			{
				if( Application.platform == RuntimePlatform.Android || 
					Application.platform == RuntimePlatform.IPhonePlayer )
				{
					InquierContainer container;
					container.start	= start;
					container.end	= end;
					container.callback = callback;
					m_queue.Enqueue( container );
				}
				else
				{
					callback( new StepCountInfo
						{
							task_id = "from_editor",
							step	= 0,
							start	= start.ToUnixTime(),
							end		= end.ToUnixTime(),
						}
					);
				}
			}

			private void Update()
			{
				if( m_counter == null ) return;

				if( m_queue.Count <= 0 )	return;
				// m_bLoading is cleared only when the counter calls back, or by Stop.
				if( m_bLoading )			return;

				m_bLoading			= true;
				var info			= m_queue.Dequeue();
				m_counter.Get( info.start, info.end, ( res ) =>
				{
					info.callback( res );
					m_bLoading		= false;
				});
			}

			bool					m_bLoading;
			StepCounter				m_counter;
			Queue<InquierContainer>	m_queue = new Queue<InquierContainer>();
		}
	}

	//------------------------------
	// extension
	public static class DateAndStepCountEx
	{
		#region Utility extension Method

		/// <summary>
		/// start is read as Unix seconds; coin is always zero here.
		/// </summary>
		public static DateAndStepCount ToDateAndStepInfo( this StepCountInfo self )
		{
			DateAndStepCount res;
			res.date = (Common.UnixAndDateTimeExtention.UnixToDateTime( (uint)self.start ));
			res.step = self.step;
			res.coin = 0;
			return res;
		}

		#endregion
	}
}
