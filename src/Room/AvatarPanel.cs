/*
 * Displays one avatar inside an NGUI panel. It spawns the shared avatar prefab as its child,
 * starts the avatar's load with the given ids, and raises OnLoaded when loading completes. Motion
 * changes and the read-only id, name, motion and angle properties go straight to the avatar
 * manager found under the spawned clone. Call InitSmileAvatar before any of them, because until
 * then the manager is unset.
 */
using System;
using UnityEngine;

namespace Room
{
	/// <summary>
	/// アバター表示クラス.
	/// <summary>
	public class AvatarPanel : MonoBehaviour
	{
		#region delegate

		/// <summary>
		/// ロード完了イベント.
		/// </summary>
		public event System.EventHandler OnLoaded = delegate{};

		#endregion delegate

		#region serialize

		/// <summary>
		/// UIPanel.
		/// <summary>
		[SerializeField] private UIPanel _panel;

		#endregion serialize

		#region property

		/// <summary>
		/// SmileAvatarManagerクラス.
		/// <summary>
		private SmileAvatar.SmileAvatarManager _avatar;

		/// <summary>
		/// 深度.
		/// </summary>
		public int Depth{
			get{
				// Forwards to the NGUI panel depth, which orders this panel against other panels.
				return _panel.depth;
			}

			set{
				_panel.depth = value;
			}
		}

		/// <summary>
		/// 透明度.
		/// </summary>
		public float Alpha{
			get{
				return 1;
			}

			set{
			}
		}

		/// <summary>
		/// ロードが完了したかどうか.
		/// </summary>
		public bool IsLoaded{
			get{
				// Stays false until InitSmileAvatar has created the manager and that manager
				// reports a finished load.
				return ( _avatar != null && _avatar.IsLoadAvatar );
			}
		}

		/// <summary>
		/// アバター名.
		/// </summary>
		public string AvatarName{
			get{
				return _avatar.AvatarGetReceive.avatar_data.name;
			}
		}

		/// <summary>
		/// ユーザーID.
		/// </summary>
		public int UserId{
			get{
				return ( int )_avatar.AvatarGetReceive.user_id;
			}
		}

		/// <summary>
		/// アバターID.
		/// </summary>
		public int AvatarId{
			get{
				return ( int )_avatar.AvatarGetReceive.avatar_id;
			}
		}

		/// <summary>
		/// モーションID.
		/// </summary>
		public int MotionId{
			get{
				return _avatar.MotionIdx;
			}
		}

		/// <summary>
		/// 角度ID.
		/// </summary>
		public int AngleId{
			get{
				return _avatar.AngleIdx;
			}
		}

		#endregion property

		#region public system method

		/// <summary>
		/// 初期化.
		/// </summary>
		public void InitSmileAvatar( int userId, int avatarId, int motionId = 0 ,int angleId = 0 )
		{
			if( IsLoaded == true )
			{
				// An already loaded avatar only re-raises OnLoaded, so callers always get the
				// event, even when no new clone is made.
				OnLoaded( this, System.EventArgs.Empty );;
				return;
			}

			if( _avatar != null )
			{
				// A load still in progress is dropped and its clone removed before a new one is made.
				_avatar.AvatarLoadComp = () => {};
				Destroy( _avatar.transform.parent.gameObject );
				_avatar = null;
			}

			// プレハブ取得
			GameObject prefab = Common.StaticManager.smileAvatarPrefab;

			// プレハブから生成
			GameObject clone = Instantiate( prefab );
			// Layer 0 is forced on the clone and all its children, so the whole avatar renders on
			// one layer whatever the prefab holds.
			clone.layer = 0;
			NGUITools.SetChildLayer( clone.transform, clone.layer );
			// Passing false keeps the prefab's local transform relative to this panel, rather than
			// its world position.
			clone.transform.SetParent( this.transform, false );

			// 各処理取得
			_avatar = clone.transform.GetChild( 0 ).GetComponent<SmileAvatar.SmileAvatarManager>();

			// ロード完了コールバックを登録
			_avatar.AvatarLoadComp = () =>
			{
				// Set before InitSmileAvatar, so a load that completes during that call still
				// reaches OnLoaded.
				OnLoaded( this, System.EventArgs.Empty );
			};

			// 初期化
			_avatar.InitSmileAvatar( userId, avatarId, motionId, angleId );
		}

		/// <summary>
		/// モーション変更.
		/// <summary>
		public void MotionChange( int motionId, int angleId )
		{
			_avatar.MotionChange( motionId, angleId );
		}

		#endregion public system method
	}
}
