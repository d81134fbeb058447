/*
 * Moves one avatar over the isometric tile grid and keeps its grid cell, depth and motion state.
 * Show instantiates the controller and the avatar prefab beneath it, and InitSmileAvatar starts
 * loading. Move runs an A* search from the current cell, then walks the path with chained
 * TweenPosition steps through _MoveRecursive, and raises OnMoved at the end. The grid cell is not
 * set by walking. Update derives it each frame from the FloorCollider under the avatar's world
 * position. Motion and angle changes go through MotionChange, which keeps the previous values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using Common;

namespace Room
{
	/// <summary>
	/// アバターコントローラークラス.
	/// <summary>
	public class AvatarController : GridObject
	{
		#region define

		/// <summary>
		/// リソースにあるPrefabのパス.
		/// <summary>
		private const string _PREFAB_PATH = "Prefabs/Room/AvatarController";

		#endregion define

		#region delegate

		/// <summary>
		/// ロード完了イベント.
		/// <summary>
		public event System.EventHandler OnLoadFinished = delegate{};

		/// <summary>
		/// マス目上の座標が変更したイベント.
		/// <summary>
		public event System.EventHandler OnChangeGridPosition = delegate{};

		/// <summary>
		/// アバターが動き終わった時に呼ばれるイベント.
		/// <summary>
		public event System.EventHandler OnMoved = delegate{};

		#endregion delegate

		#region serialize

		/// <summary>
		/// UI.
		/// </summary>
		[SerializeField] private UIComponents _ui;

		#endregion serialize

		#region member

		/// <summary>
		/// 経由点群.
		/// <summary>
		private List<AStar.Point2> _pointList;

		/// <summary>
		/// 経由点Idx.
		/// <summary>
		private int _pointIndex;

		/// <summary>
		/// X座標オフセット量.
		/// <summary>
		private float _OffsetX		= 0;

		/// <summary>
		/// Y座標オフセット量.
		/// <summary>
		private float _OffsetY		= 0;

		/// <summary>
		/// 深度.
		/// <summary>
		[SerializeField] private int _Depth			= 0;

		/// <summary>
		/// マス目上のX座標.
		/// <summary>
		private int _PositionX;

		/// <summary>
		/// マス目上のY座標.
		/// <summary>
		private int _PositionY;

		#endregion member

		#region property

		/// <summary>
		/// 前回のローカル座標.
		/// <summary>
		private Vector3 _PrevPosition	{ set; get; }

		/// <summary>
		/// 現在のモーションID.
		/// <summary>
		public int MotionId				{ private set; get; }

		/// <summary>
		/// 現在の角度ID.
		/// <summary>
		public int AngleId				{ private set; get; }

		/// <summary>
		/// 移動中かどうか.
		/// <summary>
		public bool IsMoving			{ private set; get; }

		/// <summary>
		/// 前回のX座標オフセット量.
		/// <summary>
		public float PrevOffsetX		{ private set; get; }

		/// <summary>
		/// 前回のY座標オフセット量.
		/// <summary>
		public float PrevOffsetY		{ private set; get; }

		/// <summary>
		/// 前回のモーションID.
		/// <summary>
		public int PrevMotionId			{ private set; get; }

		/// <summary>
		/// 前回の角度ID.
		/// <summary>
		public int PrevAngleId			{ private set; get; }

		/// <summary>
		/// アバター名.
		/// </summary>
		public string AvatarName{
			get{
				// Valid only after Show has created the avatar and its data has arrived; the same
				// holds for the other avatar data properties below.
				return _ui.Avatar.AvatarGetReceive.avatar_data.name;
			}
		}

		/// <summary>
		/// アバターコメント.
		/// </summary>
		public string AvatarTweet{
			get{
				return _ui.Avatar.AvatarGetReceive.avatar_data.tweet;
			}
		}
	
		/// <summary>
		/// アバター自己紹介.
		/// </summary>
		public string AvatarIntroduction{
			get{
				return _ui.Avatar.AvatarGetReceive.avatar_data.introduction;
			}
		}
	
		/// <summary>
		/// ユーザーID.
		/// </summary>
		public uint UserId{
			get{
				return _ui.Avatar.AvatarGetReceive.user_id;
			}
		}

		/// <summary>
		/// アバターID.
		/// </summary>
		public uint AvatarId{
			get{
				return _ui.Avatar.AvatarGetReceive.avatar_id;
			}
		}

		/// <summary>
		/// ロードが完了したかどうか.
		/// <summary>
		public bool IsLoaded{
			get{
				return ( _ui.Avatar != null && _ui.Avatar.IsLoadAvatar );
			}
		}

		/// <summary>
		/// 次のマス目へ移動する時間.
		/// <summary>
		public float WalkTime{
			get{
				// Seconds per tile: 0.5 while the avatar reports motion 12, otherwise 0.4;
				// _MoveRecursive multiplies it by the number of tiles in one straight run.
				return ( IsLoaded == true && _ui.Avatar.MotionIdx == 12 ) ? 0.5f : 0.4f;
			}
		}

		/// <summary>
		/// ダンス中かどうか.
		/// <summary>
		private bool _IsDancing{
			get{
				// While any of these four motions plays, _MoveRecursive abandons a walk at its
				// next step.
				return ( MotionId == 132 || MotionId == 136 || MotionId == 144 || MotionId == 148 );
			}
		}



		// override

		/// <summary>
		/// 親からのX座標オフセット量.
		/// <summary>
		public override float OffsetX
		{
			get{
				return _OffsetX;
			}

			set{
				// Records the old value before overwriting it, and moves only the avatar child,
				// not this controller's own transform.
				PrevOffsetX = _OffsetX;
				_OffsetX = value;

				if( _ui.Avatar != null )
				{
					_ui.Avatar.transform.SetLocalPositionX( value );
				}
			}
		}

		/// <summary>
		/// 親からのY座標オフセット量.
		/// <summary>
		public override float OffsetY
		{
			get{
				return _OffsetY;
			}

			set{
				PrevOffsetY = _OffsetY;
				_OffsetY = value;

				if( _ui.Avatar != null )
				{
					_ui.Avatar.transform.SetLocalPositionY( value );
				}
			}
		}

		/// <summary>
		/// 深度.
		/// <summary>
		public override int Depth
		{
			get{
				return _Depth;
			}

			set{
				// Setting an unchanged depth returns early and skips the panel update.
				if( _Depth == value ) return;

				// 値を更新
				_Depth = value;

				// 深度のUI反映
				_RefreshUI_Depth();
			}
		}

		/// <summary>
		/// 深度 (占有しているマス目の最大深度).
		/// <summary>
		public override int DepthMax{
			get{
				// Equals Depth, because the avatar occupies a single 1x1 cell.
				return Depth;
			}
		}

		/// <summary>
		/// マス目上のX座標.
		/// <summary>
		public override int PositionX{
			get{
				return _PositionX;
			}
		}

		/// <summary>
		/// マス目上のY座標.
		/// <summary>
		public override int PositionY{
			get{
				return _PositionY;
			}
		}

		/// <summary>
		/// X方向のサイズ.
		/// <summary>
		public override int SizeX{
			get{
				return 1;
			}
		}

		/// <summary>
		/// Y方向のサイズ.
		/// <summary>
		public override int SizeY{
			get{
				return 1;
			}
		}

		/// <summary>
		/// 向いている方向.
		/// </summary>
		public override int Direction{
			get{
				return AngleId;
			}
		}

		/// <summary>
		/// 下に置くことを許可するか
		/// </summary>
		public override bool IsAllowLow{
			get{
				return false;
			}
		}

		/// <summary>
		/// 上に置くことを許可するか
		/// </summary>
		public override bool IsAllowHigh{
			get{
				return false;
			}
		}

		/// <summary>
		/// Storeに保存しているローカル座標である可能性のある保存しているX座標.
		/// <summary>
		public override int DataOffsetX{
			get{
				return 0;
			}
		}

		/// <summary>
		/// Storeに保存しているローカル座標である可能性のある保存しているY座標.
		/// <summary>
		public override int DataOffsetY{
			get{
				return 0;
			}
		}

		#endregion property

		#region monobehaviour event

		//============================================================
		// インスタンス化時コール
		//============================================================
		private void Start()
		{
			_PrevPosition = this.transform.localPosition;
		}

		//============================================================
		// 毎フレームコール
		//============================================================
		private void Update()
		{
			// Tests every 2D collider under the avatar's world position each frame, so during a
			// tween the grid cell follows the avatar as it crosses tiles.
			Collider2D[] colliders = Physics2D.OverlapPointAll( transform.position );
			foreach( Collider2D collider in colliders )
			{
				if( collider == null )
				{
					continue;
				}

				FloorCollider floorCollider = collider.GetComponent<FloorCollider>();

				if( floorCollider != null )
				{
					// Gridが異なる場合
					if( PositionX != floorCollider.GridX || PositionY != floorCollider.GridY )
					{
						// Takes the first floor tile whose cell differs and stops there; if the
						// avatar overlaps no floor tile, the last known cell is kept.
						_PositionX = floorCollider.GridX;
						_PositionY = floorCollider.GridY;

						OnChangeGridPosition( this, System.EventArgs.Empty );

						break;
					}
				}
			}
		}

		//============================================================
		// インスタンス破棄時コール
		//============================================================
		private void OnDestroy()
		{
		}

		#endregion monobehaviour event

		#region public system method

		/// <summary>
		/// アバターコントローラー
		/// </summary>
		/// <param name="parent">親</param>
		public static AvatarController Show( Transform parent )
		{
			// プレハブ取得
			AvatarController prefab	= Resources.Load<AvatarController>( _PREFAB_PATH );

			// プレハブから生成
			AvatarController clone	= Instantiate( prefab );
			// Passing false keeps the prefab's local transform under the new parent.
			clone.transform.SetParent( parent, false );

			if( clone._ui != null )
			{
				// プレハブ取得
				GameObject avatarPrefab = Common.StaticManager.smileAvatarPrefab;
				// With no child in the avatar prefab, no avatar is created and _ui.Avatar stays
				// unset, so IsLoaded stays false.
				if( 0 < avatarPrefab.transform.childCount )
				{
					// プレハブから生成
					GameObject avatarClone = Instantiate( avatarPrefab );
					avatarClone.layer = 0;
					NGUITools.SetChildLayer( avatarClone.transform, avatarClone.layer );
					// The avatar is placed inside the container widget, which is what OffsetX and
					// OffsetY move, on layer 0 like AvatarPanel.
					avatarClone.transform.SetParent( clone._ui.container?.transform, false );

					// 各処理取得
					clone._ui.Avatar = avatarClone.transform.GetChild( 0 )?.GetComponent<SmileAvatar.SmileAvatarManager>();
				}
			}

			return clone;
		}

		/// <summary>
		/// スマイルアバターを初期化する.
		/// </summary>
		/// <param name="userId">ユーザーID.</param>
		/// <param name="avatarId">アバターID.</param>
		/// <param name="motionId">モーションID.</param>
		/// <param name="angleId">角度ID.</param>
		public void InitSmileAvatar( int userId, int avatarId, int motionId, int angleId )
		{
			// Sets the current motion and angle without touching PrevMotionId and PrevAngleId,
			// unlike MotionChange.
			MotionId = motionId;
			AngleId = angleId;

			// ロード完了コールバックを登録
			_ui.Avatar.AvatarLoadComp = () =>
			{
				// Registered before the load starts, so even a load that finishes during
				// InitSmileAvatar raises OnLoadFinished.
				OnLoadFinished( this, System.EventArgs.Empty );
			};

			// 初期化
			_ui.Avatar.InitSmileAvatar( userId, avatarId, motionId, angleId );
		}

		/// <summary>
		/// モーション変更
		/// <summary>
		public void MotionChange( int motionId, int angleId )
		{
			// 値を更新
			PrevMotionId	= MotionId;
			// Keeps the previous motion and angle before overwriting them, so callers can read
			// what was playing before.
			PrevAngleId		= AngleId;
			MotionId		= motionId;
			AngleId			= angleId;

			// モーション変更
			_ui.Avatar.MotionChange( motionId, angleId );
		}

		/// <summary>
		/// アバターの移動数取得.
		/// <summary>
		public int GetMoveCount( AStar.Layer2D layer, int gridX, int gridY )
		{
			// Returns -1 for the current cell, an unreachable cell, or a search cut off at its
			// limit; otherwise the length of the start-to-goal point list.
			int count = -1;

			List<AStar.Point2> pointList = _LaunchAStar( layer, gridX, gridY );
			if( pointList != null )
			{
				count = pointList.Count;
			}

			return count;
		}

		/// <summary>
		/// アバターの移動.
		/// リセット用
		/// <summary>
		public void ForceMove( int gridX, int gridY )
		{
			Debug.Log( string.Format( "ForceMove : ({0}, {1})", gridX, gridY ) );

			// Jumps straight to the cell with no tween, no OnChangeGridPosition and no OnMoved; it
			// uses the same spacing as FloorCollider.SetGrid.
			_PositionX = gridX;
			_PositionY = gridY;
			Debug.Log( "localPotion : " + transform.localPosition );

			transform.SetLocalPositionXY( ( gridX - gridY ) * 180 / 2, -( gridX + gridY ) * 72 / 2 );

			Debug.Log( "localPotion : " + transform.localPosition );
		}

		/// <summary>
		/// アバターの移動.
		/// <summary>
		public void Move( AStar.Layer2D layer, int gridX, int gridY )
		{
			if( gridX == PositionX && gridY == PositionY )
			{
				// The current cell counts as an instant, finished walk, so a listener waiting on
				// OnMoved is still told.
				IsMoving = false;
				OnMoved( this, System.EventArgs.Empty );
				return;
			}

			// 移動経路探索
			List<AStar.Point2> pointList = _LaunchAStar( layer, gridX, gridY );
			if( pointList == null )
			{
				// With no path, neither IsMoving nor OnMoved changes; AvatarAI checks IsMoving
				// right after PreMove for exactly this case.
				return;
			}

			IsMoving = true;

			// 移動経路が存在した時だけ情報を記録
			_pointList = pointList;
			// Starts at entry 1, because entry 0 of the start-to-goal list is the cell the avatar
			// already stands on.
			_pointIndex = 1;
			_MoveRecursive();
		}

		#endregion public system method

		#region private system method

		/// <summary>
		/// 再帰で移動させる
		/// <summary>
		private void _MoveRecursive()
		{
			// ダンス中だったら移動させない
			if( _IsDancing == true )
			{
				// 経路情報を破棄
				_pointList.Clear();
				// Dropping the route during a dance also stops the tween chain, and no idle motion
				// is set, so the dance keeps playing.
				_pointList = null;
				_pointIndex = 0;

				// 移動終了に
				IsMoving = false;

				// イベントを呼ぶ
				OnMoved( this, System.EventArgs.Empty );

				return;
			}

			// もう存在してなかったたら何もしない
			if( _pointList == null )
			{
				// An empty route ends the tween chain without raising OnMoved.
				return;
			}

			// 移動終了時
			if( _pointList.Count <= _pointIndex )
			{
				// 待機モーションに
				MotionChange( 4, AngleId );

				// 経路情報を破棄
				_pointList.Clear();
				_pointList = null;
				_pointIndex = 0;

				// 移動終了に
				IsMoving = false;

				// イベントを呼ぶ
				OnMoved( this, System.EventArgs.Empty );

				return;
			}

			// Counts how many path points the next tween covers.
			int nextIndex = 0;

			// 移動開始位置
			AStar.Point2 node = _pointList[ _pointIndex ];
			int x = node.x;
			int y = node.y;
			// Converts the target cell to local coordinates with the same spacing as
			// FloorCollider.SetGrid.
			Vector3 start = new Vector3( ( float )( ( x - y ) * 180 / 2 ), ( float )( -( x + y ) * 72 / 2 ) );

			if( transform.localPosition.x <= start.x )
			{
				if( transform.localPosition.y < start.y )
				{
					// The facing comes from the current local position versus the target: 3 for
					// same-or-greater x with greater y, 1 for same-or-greater x with
					// equal-or-lower y, 2 for lower x with greater y, and 0 for lower x with
					// equal-or-lower y.
					AngleId = 3;
				}
				else
				{
					AngleId = 1;
				}
			}
			else
			{
				if( transform.localPosition.y < start.y )
				{
					AngleId = 2;
				}
				else
				{
					AngleId = 0;
				}
			}

			nextIndex += 1;
			// Merges the following points into one tween while they keep the same facing. For a
			// path (0,0),(1,0),(2,0),(2,1), points (1,0) and (2,0) both give angle 1 and become
			// one 2-tile tween to (180,-72). Point (2,1) at (90,-108) gives 0, so it breaks the
			// run and gets its own tween.
			while( _pointIndex + nextIndex < _pointList.Count )
			{
				node = _pointList[ _pointIndex + nextIndex ];
				x = node.x;
				y = node.y;
				Vector3 next = new Vector3( ( float )( ( x - y ) * 180 / 2 ), ( float )( -( x + y ) * 72 / 2 ) );

				int angelId = AngleId;
				if( start.x <= next.x )
				{
					if( start.y < next.y )
					{
						angelId = 3;
					}
					else
					{
						angelId = 1;
					}
				}
				else
				{
					if( start.y < next.y )
					{
						angelId = 2;
					}
					else
					{
						angelId = 0;
					}
				}

				if( AngleId == angelId )
				{
					start = next;
					nextIndex += 1;
				}
				else
				{
					break;
				}
			}

			// 移動モーションに
			MotionChange( 8, AngleId );

			// 移動する
			TweenPosition tween = TweenPosition.Begin( this.gameObject, WalkTime * ( float )nextIndex, start, false );
			// Each finished tween calls this method again, which makes the walk a chain of tween
			// callbacks rather than a loop.
			tween.SetOnFinished( _MoveRecursive );

			// Advances past every merged point; in the trace above _pointIndex goes from 1 to 3,
			// then to 4, which equals Count and ends the walk on the next call.
			_pointIndex += nextIndex;
		}

		/// <summary>
		/// A*起動
		/// <summary>
		private List<AStar.Point2> _LaunchAStar( AStar.Layer2D layer, int xGoal, int yGoal )
		{
			// スタート位置取得
			int xStart = PositionX;
			int yStart = PositionY;

			// 動かない場合
			if( xStart == xGoal && yStart == yGoal )
			{
				// Returns null for the current cell, so GetMoveCount gives -1 and Move treats it
				// separately beforehand.
				return null;
			}

			// 迷路を出力するかを今だけ変更する
			bool enableOutput = false;

			// 引数のレイヤー情報から迷路のフィールド情報を作成
			StringBuilder builder = new StringBuilder();
			for( int ii = 0; ii < layer.Height; ii++ )
			{
				for( int jj = 0; jj < layer.Width; jj++ )
				{
					builder.Append( layer.Get( jj, ii ) == 0 ? '-' : '*' );
				}
				builder.Append( '\n' );
			}


			// 探索ノードの管理モジュールを作成
			AStar.AStarNodeManager manager = new AStar.AStarNodeManager( layer, xGoal, yGoal, enableOutput );

			// プレイヤーの位置をオープンノード登録
			AStar.AStarNode nextNode = manager.OpenNode( xStart, yStart, 0, null );
			// The search begins from the grid cell that Update last derived, not from the tween's
			// target.
			manager.AddOpenList( nextNode );


			// イテレーションの回数実行
			List<AStar.Point2> list = null;
			// The search is capped at 1000 expansions; if the goal is not reached by then, list
			// stays null, exactly as when no path exists.
			for( int ii = 0; ii < 1000; ii++ )
			{
				// 色々リセットしたりしてるので詳しく書きません
				manager.RemoveOpenList( nextNode );
				manager.OpenAround( nextNode );
				nextNode = manager.SearchMinScoreNodeFromOpenList();

				// 目的パスなし
				if( nextNode == null )
				{
					Debug.Log( "ゴールまでの経路がないあるよ\n" );
					break;
				}

				// スタートからゴールまでの経路が見つかったら
				// list変数にスタートからゴールまでの経路を記録する
				else if( nextNode.X == xGoal && nextNode.Y == yGoal )
				{
					manager.RemoveOpenList( nextNode );
					list = nextNode.GetPath();
					// GetPath runs goal-first, so after reversing, entry 0 is the start cell,
					// which Move skips.
					list.Reverse();
					break;
				}
			}

			return list;
		}

		/// <summary>
		/// モーション終了コールバック登録.
		/// </summary>
		public void SetFunctionPlayEnd( Library_SpriteStudio.FunctionCallBackPlayEnd playEnd )
		{
			// Replaces the SpriteStudio play-end callback on the avatar's root, so the next motion
			// end calls the given function instead of the avatar's own handler.
			_ui.Avatar.partsroot.FunctionPlayEnd = playEnd;
		}

		/// <summary>
		/// モーション終了コールバック解除・元に戻す.
		/// </summary>
		public void ResetFunctionPlayEnd()
		{
			// Puts back the avatar's own MotionPlayEnd; AvatarAI calls this first in its callback
			// so the override lasts for one motion only.
			_ui.Avatar.partsroot.FunctionPlayEnd = _ui.Avatar.MotionPlayEnd;
		}

		#endregion private system method

		#region private UI system method

		/// <summary>
		/// 深度をUIに反映.
		/// <summary>
		private void _RefreshUI_Depth()
		{
			// UIPanel
			if( _ui.panel != null )
			{
				// Without a panel, depth is stored but not shown.
				_ui.panel.depth = _Depth;
			}
		}

		#endregion private UI system method

		#region UI class

		/// <summary>
		/// UIの情報を管理するクラス.
		/// <summary>
		[Serializable]
		private class UIComponents
		{
			/// <summary>
			/// UIPanel.
			/// <summary>
			public UIPanel panel;

			/// <summary>
			/// コンテナ.
			/// <summary>
			public UIWidget container;


			/// <summary>
			/// アバター.
			/// <summary>
			public SmileAvatar.SmileAvatarManager Avatar{ set; get; }
		}

		#endregion UI class
	}
}
