/*
 * Runs an idle loop for the avatar on the same GameObject, driven only by Unity's Invoke timers
 * and AvatarController callbacks. StartAI schedules _Invoke_Action after a random pause. That call
 * either waits again, walks, or plays a one-off motion. A walk resumes the loop through OnMoved,
 * and a motion through the SpriteStudio play-end callback. StopAI clears the shared _IsStartedAI
 * flag and pending timers, and every callback checks that flag, so late events after a stop do
 * nothing.
 */
using UnityEngine;
using System;

namespace Room
{
	/// <summary>
	/// アバターAIクラス.
	/// <summary>
	public class AvatarAI : MonoBehaviour
	{
		#region delegate

		/// <summary>
		/// 移動直前イベント.
		/// </summary>
		public event System.EventHandler PreMove = delegate{};

		#endregion delegate

		#region define

		/// <summary>
		/// Bounds in seconds of the random pause before each next action; the float overload of
		/// Random.Range can return any value from 6 to 8.
		/// </summary>
		private const float _WAIT_TIME_MIN		= 6f;
		private const float _WAIT_TIME_MAX		= 8f;

		#endregion define

		#region property

		/// <summary>
		/// AvatarControllerクラス.
		/// <summary>
		public AvatarController	avatarController	{ private set; get; }

		/// <summary>
		/// AIが開始されているか.
		/// <summary>
		private bool _IsStartedAI			{ set; get; }

		#endregion property

		//============================================================
		// インスタンス化時コール
		//============================================================
		private void Start()
		{
			avatarController = this.GetComponent<AvatarController>();
		}

		//============================================================
		// Avatar行動イベント
		//============================================================
		private void _AvatarController_OnMoved( object sender, System.EventArgs e )
		{
			// Unsubscribes itself before anything else, so one finished walk resumes the loop
			// exactly once; _Invoke_Action adds the handler anew for each walk.
			avatarController.OnMoved -= _AvatarController_OnMoved;

			if( _IsStartedAI == false ) return;

			_LaunchInvoke_Action();
		}

		/// <summary>
		/// モーション終了した時に呼ばれる.
		/// <summary>
		private bool _MotionPlayEnd( Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl )
		{
			// Puts back the avatar's own play-end callback, so this handler fires for one motion
			// only.
			avatarController.ResetFunctionPlayEnd();

			if( _IsStartedAI == false ) return true;

			switch( avatarController.MotionId )
			{
				// 寝る or 泣く
				case 124:
				case 128:
					// Sleep (124) and cry (128) hold for 4 seconds before _Invoke_PosingEnd
					// switches to motion 4; every other motion, here pointing, goes to motion 4
					// and schedules the next action at once.
					float time = 4f;
					Invoke( "_Invoke_PosingEnd", time );
					break;
				default:
					avatarController.MotionChange( 4, avatarController.AngleId );
					_LaunchInvoke_Action();
					break;
			}
			return true;
		}

		#region public system method

		/// <summary>
		/// AI開始.
		/// <summary>
		public void StartAI()
		{
			// Prevents a second StartAI from scheduling a second, parallel action chain.
			if( _IsStartedAI == true ) return;
			_IsStartedAI = true;

			_LaunchInvoke_Action();
		}

		/// <summary>
		/// AI終了.
		/// <summary>
		public void StopAI()
		{
			if( _IsStartedAI == false ) return;
			_IsStartedAI = false;

			// Drops any pending action or posing end; a walk already in progress still raises
			// OnMoved, whose handler then returns on the cleared flag.
			CancelInvoke();
		}

		#endregion public system method

		#region private system method

		/// <summary>
		/// Invokeを掛ける.
		/// <summary>
		private void _LaunchInvoke_Action()
		{
			if( _IsStartedAI == false ) return;

			float time = UnityEngine.Random.Range( _WAIT_TIME_MIN, _WAIT_TIME_MAX );
			Invoke( "_Invoke_Action", time );
		}

		/// <summary>
		/// ランダム起動でアクション.
		/// <summary>
		private void _Invoke_Action()
		{
			// Clearing every timer first keeps at most one scheduled call alive at a time.
			CancelInvoke();
			if( _IsStartedAI == false ) return;

			// Range(0, 100) yields 0 to 99, which splits into 50% stay, 20% walk, 10% sleep, 10%
			// cry and 10% point; for example, 75 selects sleep.
			int rand = UnityEngine.Random.Range( 0, 100 );
			if( rand < 50 )
			{
				// 動かない
				_LaunchInvoke_Action();
			}
			else if( rand < 70 )
			{
				// 移動
				PreMove( this, System.EventArgs.Empty );
				// PreMove subscribers run synchronously, so IsMoving already reflects whether a
				// walk began; if the target was the current tile or no path was found it is false,
				// and the loop resumes here instead of waiting for OnMoved.
				if( avatarController.IsMoving == true )
				{
					avatarController.OnMoved += _AvatarController_OnMoved;
				}
				else
				{
					_LaunchInvoke_Action();
				}
			}
			else if( rand < 80 )
			{
				// 寝る
				int angleId = avatarController.Direction;
				// Routes the end of this motion to _MotionPlayEnd, which continues the loop.
				avatarController.SetFunctionPlayEnd( _MotionPlayEnd );
				avatarController.MotionChange( 124, angleId );
			}
			else if( rand < 90 )
			{
				// 泣く
				int angleId = avatarController.Direction;
				avatarController.SetFunctionPlayEnd( _MotionPlayEnd );
				avatarController.MotionChange( 128, angleId );
			}
			else
			{
				// 指さし
				int angleId = avatarController.Direction;
				avatarController.SetFunctionPlayEnd( _MotionPlayEnd );
				avatarController.MotionChange( 140, angleId );
			}
		}

		/// <summary>
		/// ポージング時間終了.
		/// <summary>
		private void _Invoke_PosingEnd()
		{
			// Also clears any action timer, so posing end and action never both stay queued.
			CancelInvoke();
			if( _IsStartedAI == false ) return;

			avatarController.MotionChange( 4, avatarController.AngleId );
			_LaunchInvoke_Action();
		}

		#endregion private system method
	}
}
