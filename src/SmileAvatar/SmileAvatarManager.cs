/*
 * Loads, assembles and animates a layered 2D avatar on a SpriteStudio root. Avatar data comes from
 * an encrypted server request (InitSmileAvatar) or from a bundled JSON plus caller-given items
 * (InitSmileAvatarData). _SetAvatarData then starts six preset bundle loads and one load per worn
 * item, and each finished load raises a counter that _CheckLoadFinish compares with the totals.
 * Loaded parts are cached per item in itemDataStock, with one table for angles 0 and 1 and one for
 * other angles, and _AvatarDraw turns the worn items into pooled UI2DSprites ordered by layer and
 * records them in tmpItemDataDic. After loading, MotionChange redraws and plays a SpriteStudio
 * animation; its user-data markers queue alpha changes and numbered face and sound steps, which
 * Update applies each frame, while item edits (ChangeItem, AllOutItem, SetDefault and others)
 * change itemIds and avatarItemData and reload through ItemLoadAll.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Library_SpriteStudio;
using Common;
using Data;
using System.Linq;

namespace SmileAvatar
{
	/// <summary>
	/// Smileアバターマネージャ.
	/// </summary>
	public class SmileAvatarManager : MonoBehaviour, IPoolReceiver 
	{
		/// <summary>
		/// Named values callers pass to InitSmileAvatar and MotionChange.
		/// </summary>
		public enum Angle { ANGLE_DEFAULT = 0 }
		public enum Biginner { BIGINNER_FALSE = 0, BIGINNER_TRUE = 1 }
		/// <summary>
		/// MOTION_MOVE takes its value from SmileAvatarDefine.MOTION_WALK rather than from a
		/// literal, so it always follows that constant.
		/// </summary>
		public enum MOTION_IDX { MOTION_MOVE = SmileAvatarDefine.MOTION_WALK }

		/// <summary>
		/// アバターロード完了アクション
		/// </summary>
		public Action					AvatarLoadComp;

		/// <summary>
		/// アバターモーション完了アクション
		/// </summary>
		public Action					AvatarMotionComp;
		
		/// <summary>
		/// Spriteのプール
		/// </summary>
		private List<SpritePool>		_SpritePoolList			{ get; set; }	= new List<SpritePool>();
		
		/// <summary>
		/// AudioClipのプール
		/// </summary>
		private List<AudioClipPool> 	_AudioClipPoolList 		{ get; set; }	= new List<AudioClipPool>();

		/// <summary>
		/// プリセットバンドルのバージョン
		/// </summary>
		private const int				_PRESET_BUNDLE_VERSION	= 1;

		/// <summary>
		/// Sprite System Root
		/// </summary>
		public Script_SpriteStudio_Root
										partsroot;
		
		/// <summary>
		/// アセットバンドルのロード数・パーツ
		/// </summary>
		private int 					_LoadCount_Parts;

		/// <summary>
		/// アセットバンドルのロード数・アイテム
		/// </summary>
	 	private int 					_LoadCount_Items;

		/// <summary>
		/// パーツの操作に消費するマネージャ
		/// </summary>
		private AvatarTransformDics 	_AvatarTransformDics;

		/// <summary>
		/// Atarスプレート一時預かり場.
		/// </summary>
		private Dictionary<string, AvatarItemData>
										tmpItemDataDic;

		/// <summary>
		/// アニメーション制御用Avatarパーツ一時預かり場.
		/// </summary>
		private List<AvatarItemData>
										animationPartsTmp;
		
		/// <summary>
		/// エフェクト制御用Avatarパーツ一時預かり場.
		/// </summary>
		private Dictionary<string, float>
										effectActionTmp;

		/// <summary>
		/// 強制描画用フラグ
		/// </summary>
		private bool[]					drawFlags;

		/// <summary>
		/// アバター現在ロード中
		/// </summary>
		private HashSet<string>		_IsLoadingSet			{ get; set; }	= new HashSet<string>();


		/// <summary>
		/// アバター現在のアイテムデータ
		/// </summary>
		public Dictionary<string, ItemData>
										avatarItemData;

		/// <summary>
		/// アバターのアイテムリスト.
		/// </summary>
		private List<string>			defItemIds;

		/// <summary>
		/// アバター初期状態のアイテムデータ.
		/// </summary>
		public Dictionary<string, ItemData>
										defAvatarItemData;

		/// <summary>
		/// アバター初期状態の髪型ID.
		/// </summary>
		private string					defHairId;

		/// <summary>
		/// アバター初期状態の髪型アイテムデータ.
		/// </summary>
		private ItemData				defHairItemData;

		/// <summary>
		/// used from AvatarItemView.
		/// </summary>
		public List<string>				itemIds;

		/// <summary>
		/// ストック生成されたスプライトデータ.
		/// </summary>
		private Dictionary<string, Dictionary<string, AvatarItemData>>[]		
										itemDataStock;

		/// <summary>
		/// アバター表情パーツカラー.
		/// </summary>
		public AvatarPartsColor			PartsColor		{ get; private set; } = new AvatarPartsColor();

		/// <summary>
		/// アバター初期状態の表情パーツカラー.
		/// </summary>
		private AvatarPartsColor		_DefaultPartsColor	{ get; set; } = new AvatarPartsColor();
		
		/// <summary>
		/// アバター表情パーツ位置.
		/// </summary>
		public AvatarPartsPosition		PartsPosition	{ get; private set; } = new AvatarPartsPosition();

		/// <summary>
		/// アバター初期状態の表情パーツ位置.
		/// </summary>
		private AvatarPartsPosition		_DefaultPartsPosition{ get; set; } = new AvatarPartsPosition();
		
		/// <summary>
		/// 特殊モーション制御のカウント
		/// </summary>
		private int 					motionControlCnt;
		
		/// <summary>
		/// コールバックを受け取ってフラグが立ったら値を更新するためのデータ
		/// </summary>
		private int						tmpMotionIdx;
		
		/// <summary>
		/// 2秒を過ぎたらカウントを初期化し0から始める
		/// </summary>
		private float					sumDeltaTime;
		
		/// <summary>
		/// アニメーションさせるか
		/// </summary>
		private bool					animationFlag;

		/// <summary>
		/// AvatarSE再生用AudioSource
		/// </summary>
		public AudioSource				audioSource;

		/// <summary>
		/// AvatarSEのAudioClip
		/// </summary>
		private Dictionary<string, AudioClip>
										avatarSEs;

		/// <summary>
		/// SpriteのPoolManager
		/// </summary>
		private SpritePoolManager				_SPM	{ get { return SingletonMonoBehaviour<SpritePoolManager>.Instance; } }
		
		/// <summary>
		/// AudioClipのPoolManager
		/// </summary>
		private AudioClipPoolManager			_ACPM	{ get { return SingletonMonoBehaviour<AudioClipPoolManager>.Instance; } }
		
		/// <summary>
		/// 貸出/返却用UI2DSpriteを格納するスタック.
		/// </summary>
		private Stack<UI2DSprite>		UI2DSpriteStack;
		
		/// <summary>
		/// 目のアイテムID.
		/// </summary>
		public string					ItemId_Eye		{ get; private set; }
		
		/// <summary>
		/// 眉毛アイテムID.
		/// </summary>
		public string					ItemId_EyeBrow	{ get; private set; }
		
		/// <summary>
		/// 口アイテムID.
		/// </summary>
		public string					ItemId_Mouth	{ get; private set; }
		
		/// <summary>
		/// 頬アイテムID.
		/// </summary>
		public string					ItemId_Cheek	{ get; private set; }
		
		/// <summary>
		/// ひげアイテムID.
		/// </summary>
		public string					ItemId_Hige		{ get; private set; }
		
		/// <summary>
		/// 現在の状態.
		/// </summary>
		public int						MotionIdx		{ get; private set; }
		
		/// <summary>
		/// 横・正面・後っろ を判断する.
		/// </summary>
		public int						AngleIdx		{ get; private set; }
		/// <summary>
		/// アバターロード処理を一時的に一時停止するフラグ
		/// </summary>
		public bool						IsSuspended		{ get; set; }

		/// <summary>
		/// アバター情報を一時保存する
		/// </summary>
		public AvatarGetReceive			AvatarGetReceive{ get; private set; }
		
		/// <summary>
		/// アバター読み込みできたか判定するフラグ
		/// </summary>
		public bool						IsLoadAvatar	{ get; private set; }
		
		/// <summary>
		/// Fallback item entry that AllOutItem and UnderwearCheck insert into avatarItemData under
		/// the _UNDER_WEAR_ID key. Because the field is static and readonly, the same ItemData
		/// instance is shared by every manager.
		/// </summary>
		private readonly static ItemData _UNDER_WEAR_ITEM_DATA = new ItemData
			{
				item_id			= "80001",
				category_id 	= "8000",
				subcategory_id 	= "8001",
				name 			= "下着",
				frame_count 	= 1,
				tweak_code 		= 0,
				color_flag 		= 0,
				bundle_version 	= 1,
			};
		/// <summary>
		/// Key used for the underwear entry in both itemIds and avatarItemData. UnderwearCheck,
		/// AllOutItem and UnderwearEnabled all test for this exact string, so the methods that add
		/// the entry and the methods that remove it stay consistent.
		/// </summary>
		private const string _UNDER_WEAR_ID = "800001";

		#region "Life Cycle"

		/// <summary>
		/// Creates fresh empty animation and effect work lists and marks the avatar as not loaded.
		/// If InitData already ran, these lists replace the ones it created. Update stays idle
		/// until a load completes.
		/// </summary>
		void Start()
		{
			_Log();

			animationPartsTmp	= new List<AvatarItemData>();
			effectActionTmp		= new Dictionary<string, float>();

			IsLoadAvatar		= false;
		}
		
		/// <summary>
		/// Releases every sprite pool and audio pool that _LoadSpritePool and _LoadAudioClipPool
		/// added during this manager's life. It then empties both lists so no pool is released a
		/// second time.
		/// </summary>
		void OnDestroy()
		{
			_Log();

			foreach( SpritePool pool in _SpritePoolList )
			{
				pool.Release();
			}
			
			foreach( AudioClipPool acPool in _AudioClipPoolList )
			{
				acPool.Release();
			}

			_SpritePoolList.Clear();
			_AudioClipPoolList.Clear();
		}

		/// <summary>
		/// Runs only after a load has finished (IsLoadAvatar). Each frame it first runs a pending
		/// special-motion step, then applies queued alpha values, then advances frame-by-frame
		/// sprite animation on a shared two-second clock.
		/// </summary>
		private void Update ()
		{
			if( !IsLoadAvatar ) return;

			// motionControlCnt is set by the "m" user-data marker in MotionControl.
			// _MotionSpecialControl acts on it and sets it back to 0, so each marker triggers its
			// step once.
			if( motionControlCnt > 0 ) _MotionSpecialControl();

			//エフェクト
			if( effectActionTmp.Count > 0 )
			{
				// Alpha values queued by the "a" marker are applied only to parts that are
				// currently drawn (keys of tmpItemDataDic). The queue is then emptied, so each
				// value is set once.
				foreach ( KeyValuePair<string, float> action in effectActionTmp ) 
				{
					if( tmpItemDataDic.ContainsKey( action.Key ) ) tmpItemDataDic[ action.Key ].UI2DSprite.alpha = action.Value;
				}
				effectActionTmp.Clear();
			}
			
			//アニメーション
			if( animationFlag && animationPartsTmp.Count > 0 )
			{
				// sumDeltaTime wraps back to 0 once it passes 2 seconds, and _AvatarDraw also
				// resets it. Every animated part therefore shares one cycle that starts at the
				// last redraw.
				sumDeltaTime = sumDeltaTime + Time.deltaTime;
				if( sumDeltaTime > 2f ) sumDeltaTime = 0;

				for ( int i = 0; i < animationPartsTmp.Count; i++ ) 
				{
					int animationIndex = 0;
					// Frame index from elapsed time. With 10 frames each frame lasts 0.1 s and the
					// sequence plays twice per cycle, the second pass using time minus 1 (1.35 s
					// gives floor(0.35/0.1) = 3). With 20 frames each frame lasts 0.1 s and the
					// sequence plays once (1.35 s gives 13). Any other count spreads its frames
					// over 2 s (4 frames last 0.5 s each, so 1.35 s gives 2).
					switch( animationPartsTmp[i].AnimationParts.totalFrame )
					{
						case 10:
						{
							float time = 1f / animationPartsTmp[i].AnimationParts.totalFrame;
							if( sumDeltaTime > 1f ) animationIndex = Mathf.FloorToInt( ( sumDeltaTime - 1f ) / time );
							else animationIndex = Mathf.FloorToInt( sumDeltaTime / time );
						}
						break;

						case 20:
						{
							float time = 2f / animationPartsTmp[i].AnimationParts.totalFrame;
							animationIndex = Mathf.FloorToInt( sumDeltaTime / time );
						}
						break;

						default:
						{
							float time = 2f / animationPartsTmp[i].AnimationParts.totalFrame;
							animationIndex = Mathf.FloorToInt( sumDeltaTime / time );
						}
						break;
					}

					// spS holds the frames that _SetBundleData filled from bundle sprites. The
					// computed index selects which frame the part's UI2DSprite shows this frame.
					animationPartsTmp[i].UI2DSprite.sprite2D = animationPartsTmp[i].AnimationParts.spS[ animationIndex ];
				}
			}
		}

		#endregion
		
		#region Spine Studio Custom Notify Callback
		/// <summary>
		/// 特殊操作
		/// </summary>
		public void MotionControl( Script_SpriteStudio_Root InstanceRoot, String PartsName, int PartsID, int AnimationNo, int FrameNoDecode, int FrameNoKeyData, Library_SpriteStudio.Data.AttributeUserData Data, bool FlagWayBack )
		{
			// SpriteStudio user-data callback, registered in InitData. Text "a" queues an alpha
			// for the named part, scaled from percent (Number 50 gives 0.5); the next Update
			// applies it, and it overwrites any earlier value for that part. Text "m" stores
			// NumberInt as the step that _MotionSpecialControl runs next frame. Other texts and
			// non-text data are ignored.
			_Log();

			if (Data.IsText)
			{
				if ( Data.Text == "a" ) //特殊エフェクトアクション
				{
					if( effectActionTmp.ContainsKey( PartsName ) )
					{
						effectActionTmp [ PartsName ] = ( float )Data.Number / 100;
					}
					else
					{
						effectActionTmp.Add( PartsName, ( float )Data.Number / 100 );
					}
				}

				if ( Data.Text == "m" ) //特殊モーションアクション
				{
					motionControlCnt = Data.NumberInt;
				}
			}
	   }
		
		/// <summary>
		/// 特殊モーション終了
		/// </summary>
		public bool MotionPlayEnd( Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl )
		{
			// Play-end callback, registered in InitData. For motion 0 and the values listed below,
			// the avatar stays on the finished motion; any other motion switches to motion 4 at
			// the current angle. It then fires AvatarMotionComp once and returns true to
			// SpriteStudio.
			_Log();
				
			switch( MotionIdx )
			{
				case 0:
				case 76:
				case 80:
				case 84:
				case 88:
				case 124:
				case 128:
				break;
				default:
					MotionChange( 4, AngleIdx );
				break;
			}

			_CallAvatarMotionCompOneShot();
			
			return true;
		}
		#endregion
		
		#region Public Method
		/// <summary>
		/// Initializes the smile avatar.
		/// </summary>
		public void InitSmileAvatar( int userId, int avatarId, int motion = 0, int angle = 0 )
		{
			// Network entry point. InitData stores motion and angle first, because the load
			// completion path later calls MotionChange with those stored values. The avatar data
			// itself arrives asynchronously through _RequestAvatarGet.
			_Log( string.Format( "IsLoadAvatar = {0}", IsLoadAvatar ) );

			InitData( motion, angle );

			_RequestAvatarGet( userId,avatarId );
		}
		
		/// <summary>
		/// アバター情報取得API要求.
		/// </summary>
		private void _RequestAvatarGet( int userId, int avatarId )
		{
			_Log();
			
			// The user and avatar ids are cast to uint, and the request object is encrypted into a
			// single form field before it is posted to URL_AVATAR_GET.
			AvatarGetSend dataSend = new AvatarGetSend();
			dataSend.user_id		= ( uint )userId;
			dataSend.avatar_id	 	= ( uint )avatarId;
			
			string url = StaticManager.URL_AVATAR_GET;
			
			WWWClient client			= new WWWClient( this, url, false );
			client.AddData( "crypt", WWWEncryption.EncryptWWW( dataSend ) );
			client.OnDone				= _RequestAvatarGetOnDone;
			// Failure and disposal both end the load as not loaded and still fire AvatarLoadComp,
			// so a waiting caller is released either way. Success continues in
			// _RequestAvatarGetOnDone.
			client.OnFail				= ( www ) => { 
				IsLoadAvatar			= false;
				_CallAvatarLoadCompOneShot();
			};
			client.OnDisposed			= () => {
				IsLoadAvatar			= false;
				_CallAvatarLoadCompOneShot();
			};
			client.Request();
		}
		
		/// <summary>
		/// アバター情報取得処理完了.
		/// </summary>
		private void _RequestAvatarGetOnDone( WWW www )
		{
			_Log();

			// Only a response without a WWW error is decrypted into AvatarGetReceive and expanded
			// by _SetAvatarData. An error ends the load the same way as OnFail.
			if( string.IsNullOrEmpty( www.error ) )
			{
				AvatarGetReceive = WWWEncryption.DecryptWWW< AvatarGetReceive >( www.text, true );
				
				_SetAvatarData();
			}
			else
			{
				IsLoadAvatar = false;
				_CallAvatarLoadCompOneShot();
			}
		}

		/// <summary>
		/// Initializes the smile avatar data.
		/// </summary>
		/// <param name='itemList'>
		/// Item list.
		/// </param>
		public void InitSmileAvatarData( ItemData[] itemList, bool animation = true )
		{
			_Log();

			// Offline entry point. It uses motion 4 and angle 0, passes the animation flag on, and
			// builds AvatarGetReceive from the bundled default JSON instead of calling the server.
			InitData( 4, 0, animation );
			
			AvatarGetReceive = _LoadDefaultAvatarGetReceive();

			// The default avatar's items come first and the caller's items are appended, so
			// _SetAvatarData loads both sets. The combined array replaces item_list on the freshly
			// parsed object.
			List< ItemData > itemDataList = new List< ItemData >();
			itemDataList.AddRange( AvatarGetReceive.avatar_data.item_list );
			itemDataList.AddRange( itemList );
			
			AvatarGetReceive.avatar_data.item_list = itemDataList.ToArray();
			
			_SetAvatarData();
		}
		
		/// <summary>
		/// Avatarを動作させる前の初期化
		/// </summary>
		/// <param name='motion'>
		/// Motion.
		/// </param>
		/// <param name='angle'>
		/// Angle.
		/// </param>
		public void InitData( int motion, int angle, bool animation = true )
		{		
			_Log();

			// animationFlag gates frame animation in Update. Unlike the collections below, it is
			// updated on every call.
			animationFlag			= animation;
			
			// One-time setup, keyed on _AvatarTransformDics being null. It creates the two-slot
			// itemDataStock (slot 0 for angles 0 and 1, slot 1 for other angles), the draw work
			// collections, the sprite pool stack and nine drawFlags indexed by tweak_code, and it
			// registers MotionControl and MotionPlayEnd on partsroot. Later calls only reset the
			// motion step, the motion and the angle.
			if( _AvatarTransformDics == null )
			{
				_AvatarTransformDics= new AvatarTransformDics( this );
				
				itemDataStock		= new Dictionary<string, Dictionary<string, AvatarItemData>>[]{ new Dictionary<string, Dictionary<string, AvatarItemData>>(), new Dictionary<string, Dictionary<string, AvatarItemData>>() };
				avatarItemData 		= new Dictionary<string, ItemData>();
				UI2DSpriteStack		= new Stack<UI2DSprite>();
				tmpItemDataDic		= new Dictionary<string, AvatarItemData>();
				animationPartsTmp	= new List<AvatarItemData>();
				effectActionTmp		= new Dictionary<string, float>();
				
				drawFlags			= new bool[9];
				
				// _SetupSEVolume runs before avatarSEs exists. It reads only audioSource, so
				// audioSource has to be assigned before the first InitData.
				_SetupSEVolume (motion);
				
				avatarSEs			= new Dictionary<string, AudioClip>();

				partsroot.FunctionUserData 			= new FunctionCallBackUserData( MotionControl );
				partsroot.FunctionPlayEnd 			= new FunctionCallBackPlayEnd( MotionPlayEnd );

				motionControlCnt = 0;
				MotionIdx = motion;
				AngleIdx = angle;
				
				// Starting at 6 marks the preset bundles as complete. _SetAvatarData sets the
				// count back to 0 when the presets still need loading.
				_LoadCount_Parts	= 6;
			}
			else
			{
				motionControlCnt = 0;
				MotionIdx = motion;
				AngleIdx = angle;
			}
		}
		
		/// <summary>
		/// アバター情報を展開
		/// </summary>
		private void _SetAvatarData()
		{
			_Log();

			// Continues only for a successful result with avatar_data present and at least one
			// item. Otherwise the load ends as not loaded and AvatarLoadComp fires.
			if( AvatarGetReceive.result == StaticManager.WWW_STATUS_SUCCESS
			   && AvatarGetReceive.avatar_data != null
			   && 0 < AvatarGetReceive.avatar_data.item_list.Length )
			{
				// Face item ids and the default hair are reset to "0" so that _CheckBundleData can
				// fill them again as items load. The value "0" also tells _ColorChangeFace that no
				// item of that kind is worn.
				ItemId_Eye			= "0";
				ItemId_EyeBrow		= "0";
				ItemId_Mouth		= "0";
				ItemId_Cheek		= "0";
				ItemId_Hige			= "0";
				defHairId			= "0";

				// Colours and positions are copied into both the live holders and the default
				// holders, so SetDefault can restore them later.
				PartsColor.Set( AvatarGetReceive.avatar_data.color_data );
				_DefaultPartsColor.Set( AvatarGetReceive.avatar_data.color_data );
				
				PartsPosition.Set( AvatarGetReceive.avatar_data.position_data );
				_DefaultPartsPosition.Set( AvatarGetReceive.avatar_data.position_data );
				
				// An eye_change entry means an earlier load already stocked the preset bundles. In
				// that case ItemClear returns the current sprites to the pool and resets counters
				// before the item lists are rebuilt.
				if( itemDataStock[0].ContainsKey("eye_change") )
				{
					ItemClear();
				}
				
				defItemIds		= new List<string>();
				defAvatarItemData = new Dictionary<string, ItemData>();

				itemIds			= new List<string>();
				avatarItemData 	= new Dictionary<string, ItemData>();

				// The current lists and the default lists are filled from the same ItemData
				// objects. A repeated item_id in item_list makes Dictionary.Add throw.
				for (int i = 0, max = AvatarGetReceive.avatar_data.item_list.Length; i < max; i++ ) 
				{
					defItemIds.Add( AvatarGetReceive.avatar_data.item_list[i].item_id );
					itemIds.Add( AvatarGetReceive.avatar_data.item_list[i].item_id );

					avatarItemData.Add( AvatarGetReceive.avatar_data.item_list[i].item_id, AvatarGetReceive.avatar_data.item_list[ i ] );
					defAvatarItemData.Add( AvatarGetReceive.avatar_data.item_list[i].item_id, AvatarGetReceive.avatar_data.item_list[ i ] );
				}

				// With presets stocked, only the items are loaded, and the part count is pre-set
				// to the 6 that _CheckLoadFinish needs.
				if( itemDataStock[0].ContainsKey("eye_change") )
				{
					_LoadCount_Parts = 6;

					ItemLoadAll();
				}
				else
				{
					// Otherwise six preset loads start: five sprite bundles and one audio bundle.
					// Each callback adds one to _LoadCount_Parts, so completion needs all six plus
					// every item. Items start loading at once and run in parallel with the
					// presets.
					_LoadCount_Parts = 0;
					
					//表情アイテム
					_LoadItemData_EyeChange();
					_LoadItemData_MouthChange();
					_LoadItemData_Emoticon();
					_LoadItemData_Effect();
					_LoadItemData_MotionItem();
					
					//AvartarSE
					_LoadItemData_AvatarSE();

					//アイテム読み込み
					ItemLoadAll();
				}
			}
			else
			{
				IsLoadAvatar = false;
				_CallAvatarLoadCompOneShot();
			}
		}

		/// <summary>
		/// スプライトプールを読み込み.
		/// </summary>
		private void _LoadSpritePool( string bundleName, int version, Action< SpritePool > onLoad )
		{
			// Bundle URL pattern: with version 1 and bundle name eye_change, the path is bundleURL
			// + avatar/v1/avatar_eye_change. Preset bundles use _PRESET_BUNDLE_VERSION; item
			// bundles use their item's bundle_version.
			string url = string.Format( "{0}avatar/v{1}/avatar_{2}", StaticManager.bundleURL, version, bundleName );
			_Url( url );

			_SPM.Load( this, url, version, FilterMode.Point, ( SpritePool spritePool ) => 
			{
				// A loaded pool is kept in _SpritePoolList so OnDestroy can release it, and
				// IsSuspended is cleared before the caller's onLoad runs. A null pool ends the
				// whole load as failed, and onLoad is never called.
				if( spritePool != null )
				{
					_SpritePoolList.Add( spritePool );
					IsSuspended = false;

					onLoad( spritePool );
				}
				else
				{
					IsLoadAvatar = false;
					_CallAvatarLoadCompOneShot();
				}
			});
		}

		/// <summary>
		/// オーディオプールを読み込み.
		/// </summary>
		private void _LoadAudioClipPool( string bundleName, int version, Action< AudioClipPool > onLoad )
		{
			string url = string.Format( "{0}avatar/v{1}/avatar_{2}", StaticManager.bundleURL, version, bundleName );
			_Url( url );

			// Same flow as _LoadSpritePool, but through the AudioClip pool manager. Pools go to
			// _AudioClipPoolList so OnDestroy can release them.
			_ACPM.Load( this, url, version, ( AudioClipPool AudioClipPool ) => 
			{
				if( AudioClipPool != null )
				{
					_AudioClipPoolList.Add( AudioClipPool );
					IsSuspended = false;
					
					onLoad( AudioClipPool );
				}				
				else
				{
					IsLoadAvatar = false;
					_CallAvatarLoadCompOneShot();
				}
			});
		}	

		/// <summary>
		/// _LoadCount_Partsを加算するメソッド。
		///</summary>
		private void _AddLoadCount_Parts()
		{
			// Called once per finished preset bundle; each increment re-checks completion.
			_LoadCount_Parts++;

			//ロードチェック
			_CheckLoadFinish();
		}
		
		/// <summary>
		/// _LoadCount_Itemsを加算するメソッド。
		/// </summary>
		private void _AddLoadCount_Items()
		{
			// Called once per finished item, whether the item came from a fresh bundle or from
			// itemDataStock.
			_LoadCount_Items++;
			
			//ロードチェック
			_CheckLoadFinish();
		}
		
		/// <summary>
		/// アバター作成が完了してるかチェック。
		/// </summary>
		private void _CheckLoadFinish()
		{
			//パーツ＋アイテムがロードし終わった時
			if( 6 <= _LoadCount_Parts && itemIds.Count <= _LoadCount_Items )
			{
				// Completion needs at least 6 preset bundles and at least as many finished items
				// as itemIds holds. A negative MotionIdx (set by MotionDisable) restores the saved
				// motion and draws a still avatar without playing an animation. Otherwise
				// IsLoadAvatar is set before MotionChange, because MotionChange does nothing
				// unless it is true.
				if( MotionIdx < 0 )
				{
					MotionIdx = tmpMotionIdx;
					_AvatarDraw();
				}
				else
				{
					IsLoadAvatar = true;
					MotionChange( MotionIdx, AngleIdx );
				}
			}
		}
		#endregion
		
		#region "Load Bundle Assets"
		//アバターロード関連--------

		/// <summary>
		/// EyeChangeItemアセット読み込み処理.
		/// </summary>
		private void _LoadItemData_EyeChange()
		{
			_LoadSpritePool( "eye_change", _PRESET_BUNDLE_VERSION, ( SpritePool pool ) => 
				{
					_Log();

					// Builds the eye replacement table, in stock 0 only. Each sprite file name has
					// its folder removed, .pvr dropped and is split on '_'. The key is the first
					// three characters of the second segment plus the third segment, so
					// x_r01_2.pvr gives key r012 with its layer from layerInfo0[r01].
					// _ExecChangeEye looks sprites up with the same part-name-plus-suffix key.
					Dictionary< string, AvatarItemData > bachiri0 = new Dictionary< string, AvatarItemData >();
					
					foreach( string spriteName in pool.Keys )
					{
						Sprite ss 					= pool[spriteName];
						// Takes the text after the last '/'. With no '/', LastIndexOf returns -1
						// and the whole name is kept.
						string path					= spriteName.Substring( spriteName.LastIndexOf("/")+1, spriteName.Length - spriteName.LastIndexOf("/")-1 );
						string[] splitPath			= path.Replace(".pvr","").Split( '_' );
						string partsID				= splitPath[1].Substring(0,3);
						bachiri0.Add( partsID + splitPath[2], new AvatarItemData( partsID + splitPath[2], ss, SmileAvatarDefine.layerInfo0[partsID] ) );
					}
					
					// Adding this key marks the presets as stocked; _SetAvatarData tests for
					// eye_change to skip reloading them.
					itemDataStock[0].Add( "eye_change", bachiri0 );
					
					_AddLoadCount_Parts();
				} );
		}
		
		/// <summary>
		/// MouthChangeItemアセット読み込み処理.
		/// </summary>
		private void _LoadItemData_MouthChange()
		{
			_LoadSpritePool( "mouth_change", _PRESET_BUNDLE_VERSION, ( SpritePool pool ) => 
			{
				_Log();

				// Uses the same parsing as the eye table and stores the result under mouth_change
				// in stock 0. _ChangeMouth reads it with a mouth part name plus a suffix such as
				// "1".
				Dictionary< string, AvatarItemData > bachiri0 = new Dictionary< string, AvatarItemData >();
				
				foreach( string spriteName in pool.Keys )
				{
					Sprite ss = pool[spriteName];
					string path	= spriteName.Substring( spriteName.LastIndexOf("/")+1, spriteName.Length - spriteName.LastIndexOf("/")-1 );
					string[] splitPath = path.Replace(".pvr","").Split('_');
					string partsID = splitPath[1].Substring(0,3);
					bachiri0.Add( partsID + splitPath[2], new AvatarItemData( partsID + splitPath[2], ss, SmileAvatarDefine.layerInfo0[partsID] ) );
				}
				
				itemDataStock[0].Add( "mouth_change", bachiri0 );
				
				_AddLoadCount_Parts();
			} );
		}

		/// <summary>
		/// EmoticonItemアセット読み込み処理.
		/// </summary>
		private void _LoadItemData_Emoticon()
		{
			_LoadSpritePool( "emoticon", _PRESET_BUNDLE_VERSION, ( SpritePool pool ) => 
			{
				_Log();

				// Each emoticon sprite is keyed by its bare file name without .pvr and stored
				// twice: with layerInfo0 for stock 0 and with layerInfo1 for stock 1. All entries
				// share the part name emoticon, and _AvatarDraw picks them by keys such as em_01.
				Dictionary< string, AvatarItemData > emoticon = new Dictionary< string, AvatarItemData >();
				Dictionary< string, AvatarItemData > emoticon1 = new Dictionary< string, AvatarItemData >();

				foreach( string spriteName in pool.Keys )
				{
					Sprite ss = pool[spriteName];
					string path					= spriteName.Substring( spriteName.LastIndexOf("/")+1, spriteName.Length - spriteName.LastIndexOf("/")-1 );
					string partsID				= path.Replace(".pvr","");
					
					emoticon.Add( partsID, new AvatarItemData( "emoticon", ss, SmileAvatarDefine.layerInfo0["emoticon"] ) );
					emoticon1.Add( partsID, new AvatarItemData( "emoticon", ss, SmileAvatarDefine.layerInfo1["emoticon"] ) );
				}
				
				itemDataStock[0].Add( "emoticon", emoticon );
				itemDataStock[1].Add( "emoticon", emoticon1 );
				
				_AddLoadCount_Parts();
			} );
		}
		
		/// <summary>
		/// EffectItemアセット読み込み処理.
		/// </summary>
		private void _LoadItemData_Effect()
		{
			_LoadSpritePool( "effect", _PRESET_BUNDLE_VERSION, ( SpritePool pool ) => 
			{
				_Log();

				// Effect sprites, keyed by file name, go under effectSp in both stocks as sprite
				// sources. The effect tables that follow are fixed slots with null sprites: four
				// in stock 0 and eight in stock 1. _AvatarDraw copies an effectSp sprite into a
				// slot before drawing it, so the slot objects are reused and overwritten on every
				// draw.
				Dictionary< string, AvatarItemData > emoticon = new Dictionary< string, AvatarItemData >();
				Dictionary< string, AvatarItemData > emoticon1 = new Dictionary< string, AvatarItemData >();
				
				foreach( string spriteName in pool.Keys )
				{
					Sprite ss = pool[spriteName];
					string path	= spriteName.Substring( spriteName.LastIndexOf("/")+1, spriteName.Length - spriteName.LastIndexOf("/")-1 );
					string partsID	= path.Replace(".pvr","");
					
					emoticon.Add( partsID, new AvatarItemData( partsID, ss, SmileAvatarDefine.layerInfo0["emoticon"] ) );
					emoticon1.Add( partsID, new AvatarItemData( partsID, ss, SmileAvatarDefine.layerInfo1["emoticon"] ) );
				}
				
				itemDataStock[0].Add( "effectSp", emoticon );
				itemDataStock[1].Add( "effectSp", emoticon1 );
				
				Dictionary< string, AvatarItemData > effect = new Dictionary< string, AvatarItemData >()
				{
					{ "effect01", new AvatarItemData( "effect01", null, SmileAvatarDefine.layerInfo0[ "effect01" ] ) },
					{ "effect02", new AvatarItemData( "effect02", null, SmileAvatarDefine.layerInfo0[ "effect02" ] ) },
					{ "effect03", new AvatarItemData( "effect03", null, SmileAvatarDefine.layerInfo0[ "effect03" ] ) },
					{ "effect04", new AvatarItemData( "effect04", null, SmileAvatarDefine.layerInfo0[ "effect04" ] ) },
				};
				
				Dictionary< string, AvatarItemData > effect1 = new Dictionary< string, AvatarItemData >()
				{
					{ "effect01", new AvatarItemData( "effect01", null, SmileAvatarDefine.layerInfo1[ "effect01" ] ) },
					{ "effect02", new AvatarItemData( "effect02", null, SmileAvatarDefine.layerInfo1[ "effect02" ] ) },
					{ "effect03", new AvatarItemData( "effect03", null, SmileAvatarDefine.layerInfo1[ "effect03" ] ) },
					{ "effect04", new AvatarItemData( "effect04", null, SmileAvatarDefine.layerInfo1[ "effect04" ] ) },
					{ "effect91", new AvatarItemData( "effect91", null, SmileAvatarDefine.layerInfo1[ "effect91" ] ) },
					{ "effect92", new AvatarItemData( "effect92", null, SmileAvatarDefine.layerInfo1[ "effect92" ] ) },
					{ "effect93", new AvatarItemData( "effect93", null, SmileAvatarDefine.layerInfo1[ "effect93" ] ) },
					{ "effect94", new AvatarItemData( "effect94", null, SmileAvatarDefine.layerInfo1[ "effect94" ] ) },
				};
				
				itemDataStock[0].Add( "effect", effect );
				itemDataStock[1].Add( "effect", effect1 );
				
				_AddLoadCount_Parts();
			} );
		}
		
		/// <summary>
		/// MotionItemアセット読み込み処理.
		/// </summary>
		private void _LoadItemData_MotionItem()
		{
			_LoadSpritePool( "motion_item", _PRESET_BUNDLE_VERSION, ( SpritePool pool ) => 
			{
				_Log();

				// A first segment of "0" selects stock 0 and layerInfo0; anything else selects
				// stock 1 and layerInfo1. The key joins the second and third segments, while the
				// part name is only the second. So _AvatarDraw fetches an entry by a key such as
				// n08d015, but tmpItemDataDic later finds it as n08d.
				Dictionary< string, AvatarItemData > Anim = new Dictionary< string, AvatarItemData >();
				Dictionary< string, AvatarItemData > Anim2 = new Dictionary< string, AvatarItemData >();

				foreach( string spriteName in pool.Keys )
				{
					Sprite ss = pool[spriteName];
					string path	= spriteName.Substring( spriteName.LastIndexOf("/")+1, spriteName.Length - spriteName.LastIndexOf("/")-1 );
					string[] splitPath = path.Replace ( ".pvr", "" ).Split( '_' );
					
					if( splitPath [0] == "0" )
					{
						Anim.Add( splitPath[1] + splitPath[2], new AvatarItemData( splitPath [1], ss, SmileAvatarDefine.layerInfo0[ splitPath [1] ] ) );
					}
					else
					{
						Anim2.Add( splitPath[1] + splitPath[2], new AvatarItemData( splitPath [1], ss, SmileAvatarDefine.layerInfo1[ splitPath [1] ] ) );
					}
				}
				
				itemDataStock[0].Add( "motion_item", Anim );
				itemDataStock[1].Add( "motion_item", Anim2 );
				
				_AddLoadCount_Parts();
			} );
		}
		
		/// <summary>
		/// AvatarSEアセット読み込み処理.
		/// </summary>
		private void _LoadItemData_AvatarSE()
		{
			_LoadAudioClipPool( "avatarse", _PRESET_BUNDLE_VERSION, ( AudioClipPool pool ) => 
				{
					_Log();

					// Clips are keyed by file name without folder or .wav, which is the id _PlaySE
					// expects (for example se_01).
					foreach( string soundName in pool.Keys )
					{
						AudioClip audio					= pool[soundName];
						string path						= soundName.Substring( soundName.LastIndexOf("/")+1, soundName.Length - soundName.LastIndexOf("/")-1 );
						avatarSEs.Add( path.Replace( ".wav", "" ), audio );
					}
					
					_AddLoadCount_Parts();
				} );
		}
		
		/// <summary>
		/// アイテムを読み込み開始メソッド。
		/// </summary>
		public void ItemLoadAll()
		{
			_Log();

			// Clearing IsLoadAvatar stops Update and makes MotionChange ignore calls until
			// _CheckLoadFinish sees every item counted again. With an empty itemIds, no item
			// callback runs _CheckLoadFinish, so completion then depends on a preset callback that
			// is still pending.
			IsLoadAvatar		= false;
			_LoadCount_Items	= 0;

			// Each item gets its own coroutine. _ItemLoad never yields before its synchronous part
			// ends, so stocked items are counted during this loop.
			foreach( string itemId in itemIds )
			{
				StartCoroutine( _ItemLoad( itemId ) );
			}
		}

		/// <summary>
		/// アイテムを読み込む.
		/// </summary>
		private IEnumerator _ItemLoad( string itemId )
		{
			//すでにロードしようとしているIDだったらそのロード完了に任せる
			if( _IsLoadingSet.Contains( itemId ) ) yield break;

			//ロード開始
			_IsLoadingSet.Add( itemId );
			
			//キャッシュにデータがあったらそちらを使用しつつフラグ処理
			if( itemDataStock[0].ContainsKey( itemId ) ) 
			{
				// An id already in _IsLoadingSet returns early without counting, leaving the
				// pending load to count it once. A stocked item (found in slot 0) skips the
				// download and is counted right away.
				_CheckBundleData( itemId );
			}
			else
			{
				// Otherwise the item's bundle is fetched with its own bundle_version from
				// avatarItemData, so every id in itemIds needs an entry there.
				_LoadSpritePool( itemId, ( int )avatarItemData[ itemId ].bundle_version, ( SpritePool pool ) =>
				{
					//ロード完了
					_SetBundleData( itemId, pool );
				});
			}
		}

		/// <summary>
		/// バンドルデータを設定.
		/// </summary>
		/// <param name="itemId">アイテムID.</param>
		/// <param name="pool">スプライトプール.</param>
		private void _SetBundleData( string itemId, SpritePool pool )
		{
			_Log();

			// Four part tables are built: ryobo0 and ryobo1 for still parts of stock 0 and stock
			// 1, and ryobo0_2 and ryobo1_2 for animated parts. Each sprite name, without folder
			// and .pvr, is split on '_'. A first segment of "0" picks stock 0 and anything else
			// stock 1; the second segment is the part name; an optional third segment is a frame
			// number or a replacement suffix.
			Dictionary<string, AvatarItemData> ryobo0 	= new Dictionary<string, AvatarItemData>();
			Dictionary<string, AvatarItemData> ryobo1 	= new Dictionary<string, AvatarItemData>();
			Dictionary<string, AvatarItemData> ryobo0_2 = new Dictionary<string, AvatarItemData>();
			Dictionary<string, AvatarItemData> ryobo1_2 = new Dictionary<string, AvatarItemData>();
			
			if( pool != null )
			{
				foreach (string spriteName in pool.Keys)
				{
					string path					= spriteName.Substring( spriteName.LastIndexOf("/")+1, spriteName.Length - spriteName.LastIndexOf("/")-1 );
					
					//.txtは除外
					if( path == "master.txt" ) continue;
					
					Sprite ss					= pool [ spriteName ];
					string[] splitPath			= path.Replace(".pvr","").Split('_');
					string partsName			= splitPath[1];
					
					//アニメーション
					if ( partsName.Substring ( partsName.Length - 1, 1 ) == "a" && splitPath.Length == 3 )
					{
						// Animated part: a part name ending in "a" with three segments. 0_a01a_3
						// stores the sprite as frame 3 of a01a in stock 0, with the frame array
						// sized from the item's frame_count. Frame 0 also becomes the still
						// Sprite.
						if( splitPath[ 0 ] == "0" ) 
						{
							if( !ryobo0_2.ContainsKey( partsName ) ) 
							{
								ryobo0_2.Add( partsName, new AvatarItemData( partsName, null, SmileAvatarDefine.layerInfo0[ partsName ] ) );
								ryobo0_2[ partsName ].AnimationParts = new AnimationParts( ( int )avatarItemData[ itemId ].frame_count );
							}
							
							ryobo0_2[ partsName ].AnimationParts.spS[ int.Parse( splitPath[2] ) ] = ss;
							
							if( splitPath[2] == "0" ) ryobo0_2[ partsName ].Sprite = ss;
						}
						else
						{
							if( !ryobo1_2.ContainsKey( partsName ) ) 
							{
								ryobo1_2.Add( partsName, new AvatarItemData( partsName, null, SmileAvatarDefine.layerInfo1[ partsName ] ) );
								ryobo1_2[ partsName ].AnimationParts = new AnimationParts( ( int )avatarItemData[ itemId ].frame_count );
							}
							
							ryobo1_2[ partsName ].AnimationParts.spS[ int.Parse( splitPath[2] ) ] = ss;
							
							if( splitPath[2] == "0" ) ryobo1_2[ partsName ].Sprite = ss;
						}
					}
					//横向き左目
					else if( partsName.Substring ( partsName.Length - 1, 1 ) == "r" && partsName.Length == 4 )
					{
						// Four-character part ending in "r": the base name (without the r) is
						// mapped through SmileAvatarDefine.rInfo to the part that shows the
						// mirrored image. With three segments, the sprite is a side-view
						// replacement stored in that part's FaceSasikaeItem.spsR, always in stock
						// 0. With two segments, it becomes that part's SpriteR and the base part
						// is marked IsFlip; _AvatarDraw hides an IsFlip part in side view when it
						// has no SpriteR of its own.
						string tmpRPartsName = partsName.Substring( 0, partsName.Length -1 );
						
						if( splitPath.Length == 3 )
						{
							string partsName2					= SmileAvatarDefine.rInfo[ tmpRPartsName ];

							if( !ryobo0.ContainsKey( partsName2 ) ) ryobo0.Add( partsName2, new AvatarItemData( partsName2, null, SmileAvatarDefine.layerInfo0[ partsName2 ] ) );
							if( ryobo0[ partsName2 ].FaceSasikaeItem == null ) ryobo0[ partsName2 ].FaceSasikaeItem = new FaceSasikaeItem();
							
							ryobo0[ partsName2 ].FaceSasikaeItem.spsR.Add( partsName2 + splitPath[2], ss );
						}
						else
						{
							if( splitPath[ 0 ] == "0" )
							{
								if( !ryobo0.ContainsKey( SmileAvatarDefine.rInfo[ tmpRPartsName ] ) ) ryobo0.Add( SmileAvatarDefine.rInfo[ tmpRPartsName ], new AvatarItemData( SmileAvatarDefine.rInfo[ tmpRPartsName ], null, SmileAvatarDefine.layerInfo0[ SmileAvatarDefine.rInfo[ tmpRPartsName ] ] ) );
								ryobo0[ SmileAvatarDefine.rInfo[ tmpRPartsName ] ].SpriteR = ss;
								
								if( !ryobo0.ContainsKey( tmpRPartsName ) ) ryobo0.Add( tmpRPartsName, new AvatarItemData( tmpRPartsName, null, SmileAvatarDefine.layerInfo0[ tmpRPartsName ] ) );
								ryobo0[ tmpRPartsName ].IsFlip = true;
							}
							else
							{
								if( !ryobo1.ContainsKey( SmileAvatarDefine.rInfo[ tmpRPartsName ] ) ) ryobo1.Add( SmileAvatarDefine.rInfo[ tmpRPartsName ], new AvatarItemData( SmileAvatarDefine.rInfo[ tmpRPartsName ], null, SmileAvatarDefine.layerInfo1[ SmileAvatarDefine.rInfo[ tmpRPartsName ] ] ) );
								ryobo1[ SmileAvatarDefine.rInfo[ tmpRPartsName ] ].SpriteR = ss;
								
								if( !ryobo1.ContainsKey( tmpRPartsName ) ) ryobo1.Add( tmpRPartsName, new AvatarItemData( tmpRPartsName, null, SmileAvatarDefine.layerInfo1[ tmpRPartsName ] ) );
								ryobo1[ tmpRPartsName ].IsFlip = true;
							}
						}
					}
					//横向き口
					else if ( partsName.Substring ( partsName.Length - 1, 1 ) == "s" && partsName.Length == 4 )
					{
						// Four-character part ending in "s": with three segments, the sprite is a
						// replacement stored in stock 0 under the base part's FaceSasikaeItem.sps,
						// keyed by base name plus suffix (h08s with suffix 1 gives h081). With two
						// segments, it becomes the base part's SpriteS, which the steps for
						// motions 76 to 88 swap in.
						string tmpPartsName;
						
						if( splitPath.Length == 3 )
						{
							tmpPartsName = partsName.Substring( 0, partsName.Length -1 ) + splitPath[2];
							
							string partsName2 = partsName.Substring ( 0, partsName.Length -1 );
							
							if ( !ryobo0.ContainsKey ( partsName2 ) ) ryobo0.Add ( partsName2, new AvatarItemData ( partsName2, null, SmileAvatarDefine.layerInfo0[ partsName2 ] ) );
							if ( ryobo0 [ partsName2 ].FaceSasikaeItem == null ) ryobo0 [ partsName2 ].FaceSasikaeItem = new FaceSasikaeItem ();
							ryobo0 [ partsName2 ].FaceSasikaeItem.sps.Add ( tmpPartsName, ss );
						}
						else
						{
							tmpPartsName = partsName.Substring( 0, partsName.Length-1);
							
							if( splitPath [ 0 ] == "0" ) 
							{
								if( !ryobo0.ContainsKey( tmpPartsName ) ) ryobo0.Add( tmpPartsName, new AvatarItemData( tmpPartsName, null, SmileAvatarDefine.layerInfo0[ tmpPartsName ] ) );
								ryobo0[ tmpPartsName ].SpriteS = ss;
							}
							else
							{
								if( !ryobo1.ContainsKey( tmpPartsName ) ) ryobo1.Add( tmpPartsName, new AvatarItemData( tmpPartsName, null, SmileAvatarDefine.layerInfo1[ tmpPartsName ] ) );
								ryobo1[ tmpPartsName ].SpriteS = ss;
							}
						}
					}
					//通常
					else if( splitPath [ 0 ] == "0" ) 
					{
						// Plain part: it is created with its sprite on first sight. If an earlier
						// entry already exists, for example one made by the r or s branches, that
						// entry is given the new sprite.
						if( !ryobo0.ContainsKey( partsName ) ) 
						{
							ryobo0.Add( partsName, new AvatarItemData( partsName, ss, SmileAvatarDefine.layerInfo0[ partsName ] ) );
						}
						else
						{
							ryobo0[ partsName ].Sprite = ss;
						}
					}
					else
					{
						if( !ryobo1.ContainsKey( partsName ) ) 
						{
							ryobo1.Add( partsName, new AvatarItemData( partsName, ss, SmileAvatarDefine.layerInfo1[ partsName ] ) );
						}
						else
						{
							ryobo1[ partsName ].Sprite = ss;
						}
					}
				}
				
				if ( itemDataStock[0].ContainsKey(itemId) ) Debug.LogError( "これ重複してる : " + itemId );
				
				// Still and animated tables are merged per stock and cached under the item id, so
				// later loads of the same id skip the download. Concat followed by ToDictionary
				// throws if a part name appears in both tables.
				itemDataStock[0].Add(itemId, ryobo0.Concat( ryobo0_2 ).ToDictionary( x => x.Key, x => x.Value ) );
				itemDataStock[1].Add(itemId, ryobo1.Concat( ryobo1_2 ).ToDictionary( x => x.Key, x => x.Value ) );
				
				_CheckBundleData( itemId );
			}
			else
			{
				// With no pool, the item is removed from _IsLoadingSet and AvatarLoadComp fires,
				// but the item is not counted.
				if( _IsLoadingSet.Contains( itemId ) ) _IsLoadingSet.Remove( itemId );
				
				_CallAvatarLoadCompOneShot();
			}
		}
		
		/// <summary>
		/// ロードしたアイテムが何かチェック
		/// </summary>
		private void _CheckBundleData( string itemId )
		{
			_Log();

			// Records which loaded item supplies each face feature, by subcategory, so the colour
			// methods can read that item's color_flag. For hair, only the first item seen since
			// defHairId was reset to "0" becomes the default that SetDefaultHair and AllOutItem
			// restore.
			switch ( avatarItemData[ itemId ].subcategory_id )
			{
				case "7002": ItemId_Eye			= itemId; break;
				case "7003": ItemId_EyeBrow		= itemId; break;
				case "7005": ItemId_Mouth		= itemId; break;
				case "7007": ItemId_Cheek		= itemId; break;
				case "7010": ItemId_Hige		= itemId; break;
				case "0101": if( defHairId == "0" ){ defHairId = itemId; defHairItemData = avatarItemData[ itemId ]; } break;
			}
			

			// A positive tweak_code turns on the draw flag at that index; with nine flags, indexes
			// 1 to 8 are valid. The flags steer motion remapping, part filters and arm parenting
			// in MotionChange and _AvatarDraw, and they stay set until ItemClear.
			if( avatarItemData[ itemId ].tweak_code > 0 ) drawFlags[ avatarItemData[ itemId ].tweak_code ] = true;
			
			// The id leaves _IsLoadingSet before it is counted, so a later ItemLoadAll can load it
			// again.
			if( _IsLoadingSet.Contains( itemId ) ) _IsLoadingSet.Remove( itemId );

			_AddLoadCount_Items();
		}
		#endregion
		
		#region "Avator Drawing Methods"
		//アバター描画関連--------
		
		/// <summary>
		/// アバター描画メソッド。
		/// </summary>
		private void _AvatarDraw()
		{
			_Log();

			// Rebuilds every visible sprite from the cached stocks. Angle 0 or 1 uses stock 0 and
			// other angles use stock 1. Motion-specific extras are added first, then each worn
			// item's parts pass the filters below. The parts are sorted by ItemLayer, given pooled
			// UI2DSprites with rising depth and registered in tmpItemDataDic; finally colour,
			// position and motion fixes are applied.
			List<AvatarItemData> drawItem		= new List<AvatarItemData>();
			Dictionary<int,float> drawLayer		= new Dictionary<int,float>();
			
			int tmpDrawFlag;
			Dictionary<string, Dictionary<string, AvatarItemData>> tmpStock;
			
			//横向き判定
			if( AngleIdx == 0 || AngleIdx == 1 )
			{
				tmpDrawFlag = 0;
				tmpStock = itemDataStock[0];
			}
			else
			{
				tmpDrawFlag = 1;
				tmpStock = itemDataStock[1];
			}

			// Extra parts per motion: emoticons, effect slots filled from effectSp sprites, and
			// motion items. Several cases draw only when tmpDrawFlag is 0, or use the 91 to 93
			// slots that exist only in stock 1. A missing key here throws KeyNotFoundException.
			switch ( MotionIdx )
			{
				case 28:
					drawItem.Add( tmpStock[ "emoticon" ][ "em_01" ] );
					break;
				case 32:
					break;
				case 36:
					drawItem.Add( tmpStock[ "emoticon" ][ "em_03" ] );
					break;
				case 40:
					drawItem.Add( tmpStock[ "emoticon" ][ "em_04" ] );
					break;
				case 44:
					drawItem.Add( tmpStock[ "emoticon" ][ "em_05" ] );
					break;
				case 48:
					tmpStock[ "effect" ][ "effect01" ].Sprite = tmpStock[ "effectSp" ][ "ef_01" ].Sprite;
					drawItem.Add( tmpStock[ "effect" ][ "effect01" ] );
					tmpStock[ "effect" ][ "effect02" ].Sprite = tmpStock[ "effectSp" ][ "ef_01" ].Sprite;
					drawItem.Add( tmpStock[ "effect" ][ "effect02" ] );
					tmpStock[ "effect" ][ "effect03" ].Sprite = tmpStock[ "effectSp" ][ "ef_01" ].Sprite;
					drawItem.Add( tmpStock[ "effect" ][ "effect03" ] );
					tmpStock[ "effect" ][ "effect04" ].Sprite = tmpStock[ "effectSp" ][ "ef_01" ].Sprite;
					drawItem.Add( tmpStock[ "effect" ][ "effect04" ] );
					break;
				case 52:
					tmpStock[ "effect" ][ "effect01" ].Sprite = tmpStock[ "effectSp" ][ "ef_02" ].Sprite;
					drawItem.Add( tmpStock[ "effect" ][ "effect01" ] );
					tmpStock[ "effect" ][ "effect02" ].Sprite = tmpStock[ "effectSp" ][ "ef_02" ].Sprite;
					drawItem.Add( tmpStock[ "effect" ][ "effect02" ] );
					break;
				case 56:
					if( tmpDrawFlag == 0 )
					{
						tmpStock[ "effect" ][ "effect01" ].Sprite = tmpStock[ "effectSp" ][ "ef_03" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect01" ] );
						tmpStock[ "effect" ][ "effect02" ].Sprite = tmpStock[ "effectSp" ][ "ef_03" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect02" ] );
					}
					else
					{
						tmpStock[ "effect" ][ "effect91" ].Sprite = tmpStock[ "effectSp" ][ "ef_03" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect91" ] );
						tmpStock[ "effect" ][ "effect92" ].Sprite = tmpStock[ "effectSp" ][ "ef_03" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect92" ] );
					}
					break;
				case 60:
					drawItem.Add( tmpStock[ "motion_item" ][ "n08d015" ] );
					drawItem.Add( tmpStock[ "motion_item" ][ "d08d015" ] );

					// For motion 60 at angle 0 or 1, this motion item is placed just above the
					// arm2 layer: with arm2 depth 30 and its own depth 15, the layer is 30.015. At
					// other angles it keeps its own depth.
					if ( AngleIdx == 0 || AngleIdx == 1 ) tmpStock[ "motion_item" ][ "n08d015" ].ItemLayer = SmileAvatarDefine.layerInfo0[ "arm2" ].depth + tmpStock[ "motion_item" ][ "n08d015" ].AvatarPartsData.depth / 1000f;
					else tmpStock[ "motion_item" ][ "n08d015" ].ItemLayer = tmpStock[ "motion_item" ][ "n08d015" ].AvatarPartsData.depth;

					break;
				case 64:
					if( tmpDrawFlag == 0 )
					{
						tmpStock[ "effect" ][ "effect01" ].Sprite = tmpStock[ "effectSp" ][ "ef_04" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect01" ] );
						tmpStock[ "effect" ][ "effect02" ].Sprite = tmpStock[ "effectSp" ][ "ef_04" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect02" ] );
						tmpStock[ "effect" ][ "effect03" ].Sprite = tmpStock[ "effectSp" ][ "ef_04" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect03" ] );
					}
					else
					{
						tmpStock[ "effect" ][ "effect91" ].Sprite = tmpStock[ "effectSp" ][ "ef_04" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect91" ] );
						tmpStock[ "effect" ][ "effect92" ].Sprite = tmpStock[ "effectSp" ][ "ef_04" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect92" ] );
						tmpStock[ "effect" ][ "effect93" ].Sprite = tmpStock[ "effectSp" ][ "ef_04" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect93" ] );
					}
					break;
				case 68:
					if( tmpDrawFlag == 0 )
					{
						tmpStock[ "effect" ][ "effect01" ].Sprite = tmpStock[ "effectSp" ][ "ef_05" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect01" ] );
						tmpStock[ "effect" ][ "effect02" ].Sprite = tmpStock[ "effectSp" ][ "ef_05" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect02" ] );
						tmpStock[ "effect" ][ "effect03" ].Sprite = tmpStock[ "effectSp" ][ "ef_05" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect03" ] );
					}
					else
					{
						tmpStock[ "effect" ][ "effect91" ].Sprite = tmpStock[ "effectSp" ][ "ef_05" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect91" ] );
						tmpStock[ "effect" ][ "effect92" ].Sprite = tmpStock[ "effectSp" ][ "ef_05" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect92" ] );
						tmpStock[ "effect" ][ "effect93" ].Sprite = tmpStock[ "effectSp" ][ "ef_05" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect93" ] );
					}
					break;
				case 72:
					if( tmpDrawFlag == 0 )
					{
						tmpStock[ "effect" ][ "effect01" ].Sprite = tmpStock[ "effectSp" ][ "ef_06" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect01" ] );
					}
					break;
				case 92:
					if( tmpDrawFlag == 0 )
					{
						tmpStock[ "effect" ][ "effect01" ].Sprite = tmpStock[ "effectSp" ][ "ef_05" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect01" ] );
						tmpStock[ "effect" ][ "effect02" ].Sprite = tmpStock[ "effectSp" ][ "ef_05" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect02" ] );
						tmpStock[ "effect" ][ "effect03" ].Sprite = tmpStock[ "effectSp" ][ "ef_05" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect03" ] );
					}
					break;
				case 96:
					if( tmpDrawFlag == 0 )
					{
						tmpStock[ "effect" ][ "effect01" ].Sprite = tmpStock[ "effectSp" ][ "ef_07" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect01" ] );
						tmpStock[ "effect" ][ "effect02" ].Sprite = tmpStock[ "effectSp" ][ "ef_07" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect02" ] );
						tmpStock[ "effect" ][ "effect03" ].Sprite = tmpStock[ "effectSp" ][ "ef_07" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect03" ] );
						drawItem.Add( tmpStock[ "motion_item" ][ "g08d024" ] );
					}
					break;
				case 100:
					if( tmpDrawFlag == 0 )
					{
						tmpStock[ "effect" ][ "effect01" ].Sprite = tmpStock[ "effectSp" ][ "ef_08" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect01" ] );
						tmpStock[ "effect" ][ "effect02" ].Sprite = tmpStock[ "effectSp" ][ "ef_08" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect02" ] );
						tmpStock[ "effect" ][ "effect03" ].Sprite = tmpStock[ "effectSp" ][ "ef_08" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect03" ] );
						drawItem.Add( tmpStock[ "motion_item" ][ "n09d025" ] );
					}
					break;
				case 104:
					if( tmpDrawFlag == 0 )
					{
						tmpStock[ "effect" ][ "effect01" ].Sprite = tmpStock[ "effectSp" ][ "ef_09" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect01" ] );
						tmpStock[ "effect" ][ "effect02" ].Sprite = tmpStock[ "effectSp" ][ "ef_09" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect02" ] );
						tmpStock[ "effect" ][ "effect03" ].Sprite = tmpStock[ "effectSp" ][ "ef_09" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect03" ] );
						tmpStock[ "effect" ][ "effect04" ].Sprite = tmpStock[ "effectSp" ][ "ef_09" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect04" ] );
						drawItem.Add( tmpStock[ "motion_item" ][ "d09d026" ] );
					}
					break;
				case 112:
					tmpStock[ "effect" ][ "effect01" ].Sprite = tmpStock[ "effectSp" ][ "ef_10" ].Sprite;
					drawItem.Add( tmpStock[ "effect" ][ "effect01" ] );
					break;
				case 116:
					if( tmpDrawFlag == 0 )
					{
						tmpStock[ "effect" ][ "effect01" ].Sprite = tmpStock[ "effectSp" ][ "ef_11" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect01" ] );
					}
					else
					{
						tmpStock[ "effect" ][ "effect91" ].Sprite = tmpStock[ "effectSp" ][ "ef_11" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect91" ] );
					}
					break;
				case 120:
					drawItem.Add( tmpStock[ "motion_item" ][ "d09d030" ] );
					break;
				case 140:
					if( tmpDrawFlag == 0 )
					{
						tmpStock[ "effect" ][ "effect01" ].Sprite = tmpStock[ "effectSp" ][ "ef_07" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect01" ] );
						tmpStock[ "effect" ][ "effect02" ].Sprite = tmpStock[ "effectSp" ][ "ef_07" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect02" ] );
					}
					else
					{
						tmpStock[ "effect" ][ "effect91" ].Sprite = tmpStock[ "effectSp" ][ "ef_07" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect91" ] );
						tmpStock[ "effect" ][ "effect92" ].Sprite = tmpStock[ "effectSp" ][ "ef_07" ].Sprite;
						drawItem.Add( tmpStock[ "effect" ][ "effect92" ] );
					}
					drawItem.Add( tmpStock[ "motion_item" ][ "d09d035" ] );
					break;
			}

			//アバターの描画に必要なアイテムの情報をリストに整形.
			for (int drawItemCnt = 0, count = itemIds.Count; drawItemCnt < count; drawItemCnt++) 
			{
				//プリセットモーションページによって、表示させないアイテムフィルター.
				switch ( MotionIdx )
				{
					// Whole items are skipped per motion. Category 1000 items are left out for the
					// listed motions, and motion 96 keeps only categories 9000, 0100 and 7000.
					case 60:
					case 92:
					case 100:
					case 104:
					case 120:
					case 140:
						if( avatarItemData[ itemIds[ drawItemCnt ] ].category_id == "1000" ) continue;
					break;
					case 96:
						if( avatarItemData[ itemIds[ drawItemCnt ] ].category_id != "9000" && avatarItemData[ itemIds[ drawItemCnt ] ].category_id != "0100" && avatarItemData[ itemIds[ drawItemCnt ] ].category_id != "7000" ) continue;
					break;
				}

				// Every part of the item in the chosen stock is considered. An item id missing
				// from the stock throws KeyNotFoundException here.
				foreach ( KeyValuePair<string, AvatarItemData> item in tmpStock[ itemIds[ drawItemCnt ] ] ) 
				{
					//タイムジャンプしている時は顔のパーツを表示させない。
					if( MotionIdx == 92 )
					{
						// During motion 92, parts with the listed names are skipped.
						switch ( item.Value.PartsName )
						{
							case "a":
							case "a01a":
							case "a02a":
							case "a91a":
							case "a92a":
							case "a91":
							case "a92":
							case "a01":
							case "a02":
							continue;
						}
					}
					
					//足ツメ作業中は足のパーツを表示させない。
					if( MotionIdx == 76 || MotionIdx == 84 || MotionIdx == 80 || MotionIdx == 88 )
					{
						if( item.Value.PartsName == "a" ) continue;
					}

					//プリセットモーションページによって、表示させないアイテムフィルター.
					if( MotionIdx != 96 )
					{
						// Outside motion 96, draw flags 2, 3, 4 and 8 each hide a fixed set of
						// part names. Flag 4 hides parts starting with e (except emoticon), f, i
						// or j, plus five named parts.
						if( drawFlags[ 2 ] )
						{
							switch ( item.Value.PartsName )
							{
								case "k04":
								case "k05":
								case "k09":
								case "k27":
								case "k28":
								case "k39":
								continue;
							}
						}
						
						if( drawFlags[ 3 ] )
						{
							switch ( item.Value.PartsName )
							{
								case "k06":
								case "k21":
								continue;
							}
						}
						
						if( drawFlags[ 4 ] )
						{
							if( (item.Value.PartsName.Substring ( 0, 1 ) == "e" && item.Value.PartsName != "emoticon" ) 
							   || item.Value.PartsName.Substring ( 0, 1 ) == "f" 
							   || item.Value.PartsName.Substring ( 0, 1 ) == "i" 
							   || item.Value.PartsName.Substring ( 0, 1 ) == "j"                 
							   || item.Value.PartsName == "h05"
							   || item.Value.PartsName == "g05"
							   || item.Value.PartsName == "h06"
							   || item.Value.PartsName == "g06"
							   || item.Value.PartsName == "h04"
							  ) continue;
						}

						if( drawFlags[ 8 ] )
						{
							switch ( item.Value.PartsName )
							{
								case "k03":
								case "k04":
								case "k05":
								case "k09":
								case "k27":
								case "k28":
								case "k33":
								case "k39":
								continue;
							}
						}
					}
				
					//targetとの重複回避
					if( drawLayer.ContainsKey( item.Value.AvatarPartsData.depth ) )
					{
						// Parts that share a base depth are spread apart. The first keeps the
						// depth and each later one gets 0.1 more than the previous (depth 5 gives
						// 5, 5.1, 5.2), so sorting puts them in a fixed order.
						item.Value.ItemLayer = drawLayer[ item.Value.AvatarPartsData.depth ] = drawLayer[ item.Value.AvatarPartsData.depth ]+0.1f;
					}
					else
					{
						item.Value.ItemLayer = item.Value.AvatarPartsData.depth;
						drawLayer.Add( item.Value.AvatarPartsData.depth, item.Value.AvatarPartsData.depth);
					}

					//腕フラグ onだったらbodyの奥におく
					if( AngleIdx == 0 || AngleIdx == 1 )
					{
						// At angle 0 or 1, for motions 60, 132, 144 and 148 or when flag 7 is on,
						// parts starting with l, m or n are moved just above the arm2 layer. Their
						// own layer divided by 1000 is added (layer 12 with arm2 depth 30 gives
						// 30.012), which keeps their relative order.
						if( MotionIdx == 60 || MotionIdx == 132 || MotionIdx == 144 || MotionIdx == 148 || drawFlags[7] )//横足首左右変更、横両手フレーク、横両手ウインク、横両手POSE
						{
							string partsPrefix = item.Value.PartsName.Substring ( 0, 1 );
							if( partsPrefix == "l" || partsPrefix == "m" || partsPrefix == "n" )
							{
								item.Value.ItemLayer = SmileAvatarDefine.layerInfo0["arm2"].depth + item.Value.ItemLayer / 1000;
							}
						}
					}
										
					drawItem.Add( item.Value );
				}
			}
			
			//リストを書き順に並び替えて描画
			var orderby = drawItem.OrderBy( ( AvatarItemData avatarItemData ) => avatarItemData.ItemLayer );
			
			// Parts are drawn in ascending ItemLayer order, and each gets the next integer depth
			// from 0 upward, so the float layers become consecutive UI depths.
			int depthTmp = 0;
			foreach ( AvatarItemData draw in orderby ) 
			{
				UI2DSprite sprite = BorrowObject();
				
				draw.UI2DSprite = sprite;
				
				//口パクやまばたき対象部はレイヤーを変える
				if( draw.PartsName.Length > 4 )
				{
					// Part names longer than four characters, such as emoticon and the effect
					// slots, are parented by full name in SotaiDic. Shorter names go by their
					// first letter, unless draw flags 5, 6 or 7 send b, c, d or l, m, n parts to
					// an arm container. When several flags match, the later flag's parent wins.
					sprite.gameObject.transform.parent = _AvatarTransformDics.SotaiDic[ draw.PartsName ];
				}
				else
				{
					bool otherDraw = true;
					
					if( drawFlags[ 5 ] )
					{
						if( AngleIdx == 0 || AngleIdx == 1 )
						{
							if( draw.PartsName.Substring( 0 ,1 ) == "b" || draw.PartsName.Substring(0,1) == "c" || draw.PartsName.Substring(0,1) == "d" )
							{
								sprite.gameObject.transform.parent = _AvatarTransformDics.ArmChangeDic1[ draw.PartsName.Substring( 0, 1 ) ];
								otherDraw = false;
							}
						}
						else
						{
							if( draw.PartsName.Substring( 0, 1 ) == "l" || draw.PartsName.Substring( 0, 1 ) == "m" || draw.PartsName.Substring( 0, 1 ) == "n" )
							{
								sprite.gameObject.transform.parent = _AvatarTransformDics.ArmChangeDic1[ draw.PartsName.Substring(0,1) ];
								otherDraw = false;
							}
						}
					}

					if( drawFlags[ 6 ] )
					{
						if( AngleIdx == 0 || AngleIdx == 1 )
						{
							if( draw.PartsName.Substring( 0, 1 ) == "l" || draw.PartsName.Substring( 0, 1 ) == "m" || draw.PartsName.Substring( 0, 1 ) == "n" )
							{
								sprite.gameObject.transform.parent = _AvatarTransformDics.ArmChangeDic1[ draw.PartsName.Substring( 0, 1 ) ];
								otherDraw = false;
							}
						}
						else
						{
							if( draw.PartsName.Substring( 0, 1 ) == "b" || draw.PartsName.Substring( 0, 1 ) == "c" || draw.PartsName.Substring( 0, 1 ) == "d" )
							{
								sprite.gameObject.transform.parent = _AvatarTransformDics.ArmChangeDic1[ draw.PartsName.Substring( 0, 1 ) ];
								otherDraw = false;
							}
						}
					}                    
					
					if( drawFlags[ 7 ] )
					{
						if( AngleIdx == 0 || AngleIdx == 1 )
						{
							if( draw.PartsName.Substring( 0,1 ) == "l" || draw.PartsName.Substring(0,1) == "m" || draw.PartsName.Substring(0,1) == "n" )
							{
								sprite.gameObject.transform.parent = _AvatarTransformDics.ArmChangeDic2[ draw.PartsName.Substring(0,1) ];
								otherDraw = false;
							}
						}
						else
						{
							if( draw.PartsName.Substring( 0, 1 ) == "b" || draw.PartsName.Substring( 0, 1 ) == "c" || draw.PartsName.Substring( 0, 1 ) == "d" )
							{
								sprite.gameObject.transform.parent = _AvatarTransformDics.ArmChangeDic2[ draw.PartsName.Substring ( 0, 1 ) ];
								otherDraw = false;
							}
						}
					}
					
					if( otherDraw ) sprite.gameObject.transform.parent = _AvatarTransformDics.SotaiDic[ draw.PartsName.Substring( 0, 1 ) ];
				}
				
				// Each borrowed sprite is reset to a bottom-left pivot, the part's x and y, no
				// rotation and unit scale, because pooled sprites keep the transform of their
				// previous use.
				sprite.pivot = UI2DSprite.Pivot.BottomLeft;
				sprite.transform.SetLocalPositionXY( draw.AvatarPartsData.x, draw.AvatarPartsData.y );
				sprite.transform.localRotation 		= Quaternion.Euler( 0, 0, 0 );
				sprite.transform.localScale 		= Vector3.one;
				
				//正面・背面
				if ( AngleIdx == 0 || AngleIdx == 2 )
				{
					// Angle 0 or 2 shows the normal Sprite and hides the part when it has none.
					if( draw.Sprite == null )
					{
						sprite.gameObject.SetActive( false );
					}
					else
					{
						sprite.sprite2D = draw.Sprite;
					}
				}
				else
				{
					// Other angles prefer the mirrored SpriteR. Scale x becomes -1 and x moves
					// right by the texture width, so the flipped image covers the same span (x 10
					// and width 40 put it at 50). Without a SpriteR, an IsFlip part is hidden and
					// any other part shows its normal Sprite.
					if( draw.SpriteR == null )
					{
						if( draw.IsFlip )
						{
							sprite.gameObject.SetActive( false );
						}
						else
						{
							sprite.sprite2D = draw.Sprite;
						}
					}
					else
					{
						sprite.sprite2D = draw.SpriteR;
						sprite.transform.SetLocalScaleX( -1 );
						sprite.transform.SetLocalPositionXY( draw.AvatarPartsData.x+draw.SpriteR.texture.width, draw.AvatarPartsData.y );
					}
				}

				//モーションアイテムを非表示
				if( draw.PartsName.Length == 4 && draw.PartsName.Substring(draw.PartsName.Length-1,1) == "d" )
				{
					// These start hidden; they are switched on for motions 60, 96 and 120 after
					// this loop or by _MotionSpecialControl steps.
					sprite.gameObject.SetActive( false );
				}
				
				sprite.MakePixelPerfect();
				
				sprite.depth = depthTmp;
				
				depthTmp ++;
				
				// A repeated part name is stored with the already incremented depth appended: a
				// second k04 drawn at depth 7 is stored as k048. Lookups by plain name therefore
				// reach only the first instance.
				if( tmpItemDataDic.ContainsKey( draw.PartsName ) )
				{
					tmpItemDataDic.Add( draw.PartsName+depthTmp, draw );
				}
				else
				{
					tmpItemDataDic.Add( draw.PartsName, draw );
				}
				
				// Only parts with frame data join the Update animation list.
				if( draw.AnimationParts != null )
				{
					animationPartsTmp.Add( draw );
				}
			}
			
			//カラーチェンジ
			ColorChangeSkin( PartsColor.Skin );
			// Like the skin call above, these re-apply the stored colour and position choices.
			// Each draw starts from borrowed sprites whose colour _ClearTmp reset to default, at
			// their base positions.
			ColorChangeEye( PartsColor.Eye );
			ColorChangeEyebrow( PartsColor.Eyebrow );
			ColorChangeMouth( PartsColor.Mouth );
			ColorChangeCheek( PartsColor.Cheek );
			ColorChangeHige( PartsColor.Hige );
			
			//位置チェンジ
			PositionChangeEye( PartsPosition.Eye );
			PositionChangeEyebrow( PartsPosition.Eyebrow );
			PositionChangeNose( PartsPosition.Nose );
			PositionChangeMouth( PartsPosition.Mouth );
			PositionChangeCheek( PartsPosition.Cheek );
			
			if( MotionIdx == 60 )
			{
				// Motion items hidden in the loop are shown for motions 60 and 120
				// unconditionally, and for motion 96 only when present.
				tmpItemDataDic[ "n08d" ].UI2DSprite.gameObject.SetActive( true );
				tmpItemDataDic[ "d08d" ].UI2DSprite.gameObject.SetActive( true );
			}
			
			if( MotionIdx == 96 && tmpItemDataDic.ContainsKey( "g08d" ) )
			{
				tmpItemDataDic[ "g08d" ].UI2DSprite.gameObject.SetActive( true );
			}
			
			if( MotionIdx == 68 )
			{
				// Motions 68, 92 and 96 start with replacement eyes on both sides (suffix 2), and
				// motion 68 also starts with mouth suffix 3.
				_ChangeEye( 3 , "2" );
				_ChangeMouth( "3" );
			}
			
			if( MotionIdx == 92 )
			{
				_ChangeEye( 3, "2" );
			}
			
			if( MotionIdx == 96 )
			{
				_ChangeEye( 3, "2" );
			}
			
			if( MotionIdx == 120 )
			{
				tmpItemDataDic[ "d09d" ].UI2DSprite.gameObject.SetActive( true );
			}

			// Resetting the clock restarts every part animation at frame 0. The draw then marks
			// the avatar loaded and fires the one-shot load callback.
			sumDeltaTime = 0f;

			IsLoadAvatar = true;
			_CallAvatarLoadCompOneShot();
		}

		public void PositionChangeEye( int position )
		{
			_Log();

			// Each PositionChange method stores its value in PartsPosition and moves the matching
			// parts through _PositionChange. Values other than 0, 1 and 2 are stored but move
			// nothing.
			PartsPosition.Eye = position;
			
			_PositionChange(SmileAvatarDefine.eyeParts,PartsPosition.Eye);
		}
		
		public void PositionChangeEyebrow( int position )
		{
			_Log();

			PartsPosition.Eyebrow = position;
			
			_PositionChange(SmileAvatarDefine.eyebrowParts,PartsPosition.Eyebrow);
		}
		
		public void PositionChangeNose( int position )
		{
			_Log();

			PartsPosition.Nose = position;
			
			_PositionChange(SmileAvatarDefine.noseParts,PartsPosition.Nose);
		}
		
		public void PositionChangeMouth( int position )
		{
			_Log();

			PartsPosition.Mouth = position;
			
			_PositionChange(SmileAvatarDefine.mouthParts,PartsPosition.Mouth);
		}
		
		public void PositionChangeCheek( int position )
		{
			_Log();

			PartsPosition.Cheek = position;
			
			_PositionChange(SmileAvatarDefine.cheekParts,PartsPosition.Cheek);
		}
	
		
		public void ColorChangeSkin( int c )
		{
			_Log();

			// Skin colour is applied from the 7001 colour table to every drawn part in
			// SkinColorParts, regardless of any item's color_flag. The index has to exist in that
			// table.
			PartsColor.Skin = c;
			
			string[] targetParts = SmileAvatarDefine.SkinColorParts;
			
			for (int i = 0, max = targetParts.Length; i < max; i++) 
			{
				if( tmpItemDataDic.ContainsKey( targetParts[ i ] ) )
				{
					tmpItemDataDic[ targetParts [ i ] ].UI2DSprite.color = SmileAvatarDefine.ColorDic[ "7001" ][ PartsColor.Skin ];
				}
			}
		}

		public void ColorChangeEye( int c )
		{
			_Log();

			PartsColor.Eye = c;
			
			// Face colours go through _ColorChangeFace together with the item that supplies the
			// feature; that item's color_flag decides between the chosen colour and the default.
			_ColorChangeFace( ItemId_Eye, SmileAvatarDefine.ColorDic[ "7002" ][ PartsColor.Eye ], SmileAvatarDefine.EyeColorParts );
		}

		public void ColorChangeEyebrow( int c )
		{			
			_Log();

			PartsColor.Eyebrow = c;
			
			_ColorChangeFace( ItemId_EyeBrow , SmileAvatarDefine.ColorDic[ "7003" ][ PartsColor.Eyebrow ], SmileAvatarDefine.EyebrowColorParts );
		}

		public void ColorChangeMouth( int c )
		{
			_Log();

			PartsColor.Mouth = c;
			
			_ColorChangeFace( ItemId_Mouth , SmileAvatarDefine.ColorDic[ "7005" ][ PartsColor.Mouth ], SmileAvatarDefine.MouthColorParts );
		}

		public void ColorChangeCheek( int c )
		{
			_Log();

			PartsColor.Cheek = c;
			
			_ColorChangeFace( ItemId_Cheek , SmileAvatarDefine.ColorDic[ "7007" ][ PartsColor.Cheek ], SmileAvatarDefine.CheekColorParts );
		}

		public void ColorChangeHige( int c )
		{
			_Log();

			PartsColor.Hige = c;
			
			_ColorChangeFace( ItemId_Hige , SmileAvatarDefine.ColorDic[ "7010" ][ PartsColor.Hige ], SmileAvatarDefine.HigeColorParts );
		}
		
		private void _ColorChangeFace( string itemId, Color color, string[] parts )
		{
			_Log();

			// An item id of "0" means no item for that feature has loaded since the last reset, so
			// nothing is recoloured. Otherwise every drawn part in the list gets the given colour
			// when color_flag is 1, and SmileAvatarDefine.defColor for any other value.
			if( itemId != "0" )
			{
				for (int i = 0, max = parts.Length; i < max; i++) 
				{
					if( tmpItemDataDic.ContainsKey( parts[ i ] ) )
					{
						if( avatarItemData[ itemId ].color_flag == 1 )
						{
							tmpItemDataDic[ parts [ i ] ].UI2DSprite.color = color;
						}
						else
						{
							tmpItemDataDic[ parts [ i ] ].UI2DSprite.color = SmileAvatarDefine.defColor;
						}
					}
				}
			}	
		}
		
		public void MotionChange( int idx, int angle = -1 )
		{
			_Log();

			// SE volume is set even when the avatar is not loaded. Motion and angle change only
			// while IsLoadAvatar is true, so calls made during a load are dropped rather than
			// queued.
			_SetupSEVolume(idx);
			
			if( IsLoadAvatar )
			{
				motionControlCnt = 0;
				MotionIdx = idx;
				// A negative angle keeps the current AngleIdx.
				if( angle >= 0 ) AngleIdx = angle;
					
				//ストックの初期化
				_ClearTmp( );
				
				// Draw flag 1 remaps motion 8 to 12, 76 to 80 and 84 to 88 before drawing. The
				// remapped value is what _AvatarDraw, the play count and the animation index see.
				if( drawFlags[1] )
				{
					if( MotionIdx == 8 ) MotionIdx = 12;
					if( MotionIdx == 76 ) MotionIdx = 80;
					if( MotionIdx == 84 ) MotionIdx = 88;
				}

				_AvatarDraw();

				// The listed motions are played with a play count of 0, and all other motions with
				// a count of 1.
				int playTimes;
				switch( MotionIdx )
				{
					case 4:
					case 8:
					case 12:
					case 16:
					case 68:
					case 92:
					case 96:
					case 132:
					case 136:
					case 144:
					case 148:
						playTimes = 0;
					break;
					default:
						playTimes = 1;
					break;
				}

				// The animation index is motion plus angle: motion 20 at angle 2 plays animation
				// 22. The motion values used here step by 4, so angles 0 to 3 select neighbouring
				// animations of one motion.
				partsroot.AnimationPlay( MotionIdx + AngleIdx, playTimes, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NORMAL, "_start" );
			}
		}

		private void _ChangeEye( int idx, string partsName )
		{
			// idx 1 changes the r parts, 2 the q parts and 3 both. r01 and r05 (or q01 and q05)
			// get the replacement chosen by partsName, and 02 to 04 are hidden. _ChangeEyeBack
			// with the same idx undoes this.
			_Log();

			//右目
			if( idx == 1 || idx == 3 )
			{
				if ( tmpItemDataDic.ContainsKey ( "r01" ) ) _ExecChangeEye( "r01", partsName );
				if ( tmpItemDataDic.ContainsKey ( "r05" ) ) _ExecChangeEye( "r05", partsName );
				if ( tmpItemDataDic.ContainsKey ( "r02" ) ) tmpItemDataDic[ "r02" ].UI2DSprite.gameObject.SetActive ( false );
				if ( tmpItemDataDic.ContainsKey ( "r03" ) ) tmpItemDataDic[ "r03" ].UI2DSprite.gameObject.SetActive ( false );
				if ( tmpItemDataDic.ContainsKey ( "r04" ) ) tmpItemDataDic[ "r04" ].UI2DSprite.gameObject.SetActive ( false );
			}

			//左目
			if( idx == 2 || idx == 3 )
			{
				if ( tmpItemDataDic.ContainsKey ( "q01" ) ) _ExecChangeEye( "q01", partsName );
				if ( tmpItemDataDic.ContainsKey ( "q05" ) ) _ExecChangeEye( "q05", partsName );
				if ( tmpItemDataDic.ContainsKey ( "q02" ) ) tmpItemDataDic[ "q02" ].UI2DSprite.gameObject.SetActive ( false );
				if ( tmpItemDataDic.ContainsKey ( "q03" ) ) tmpItemDataDic[ "q03" ].UI2DSprite.gameObject.SetActive ( false );
				if ( tmpItemDataDic.ContainsKey ( "q04" ) ) tmpItemDataDic[ "q04" ].UI2DSprite.gameObject.SetActive ( false );
			}
		}
		
		//セリフ目チェンジ
		private void _ExecChangeEye( string partsName, string sasikaeName )
		{
			_Log();

			// Preset replacements always come from stock 0, whatever the angle. Keys join the part
			// and the suffix, so r01 with suffix 2 looks up r012.
			Dictionary< string, Dictionary< string, AvatarItemData > > tmpStock = itemDataStock[0];
			
			// Angle 0 uses the item's own replacement (FaceSasikaeItem.sps) when it has one, and
			// the eye_change preset otherwise. A missing key throws.
			if( AngleIdx == 0 )
			{
				if( tmpItemDataDic[ partsName ].FaceSasikaeItem == null )
				{
					tmpItemDataDic[ partsName ].UI2DSprite.sprite2D = tmpStock[ "eye_change" ][ partsName+sasikaeName ].Sprite;
					tmpItemDataDic[ partsName ].UI2DSprite.MakePixelPerfect();
				}
				else
				{
					tmpItemDataDic[ partsName ].UI2DSprite.sprite2D = tmpItemDataDic[ partsName ].FaceSasikaeItem.sps[ partsName+sasikaeName ];
					tmpItemDataDic[ partsName ].UI2DSprite.MakePixelPerfect();
				}
			}
			else
			{
				//目変更パーツが設定されていない
				if( tmpItemDataDic[ partsName ].FaceSasikaeItem == null )
				{
					//通常パーツで代用する
					tmpItemDataDic[ partsName ].UI2DSprite.sprite2D = tmpStock[ "eye_change" ][ partsName+sasikaeName ].Sprite;
					tmpItemDataDic[ partsName ].UI2DSprite.MakePixelPerfect();
					
					//反転していたら元に戻す
					UnityEngine.Transform parent = tmpItemDataDic[ partsName ].UI2DSprite.gameObject.transform;
					// When a preset is used, the mirrored transform that _AvatarDraw may have set
					// is undone: scale goes back to one and x back to the part's base value.
					if( parent.localScale.x == -1 )
					{
						parent.localScale = UnityEngine.Vector3.one;
						parent.SetLocalPositionX( tmpItemDataDic[ partsName ].AvatarPartsData.x );
					}
				}
				else
				{
					//横向き目変更パーツがあったら代用
					if( tmpItemDataDic[ partsName ].FaceSasikaeItem.spsR.ContainsKey( partsName+sasikaeName ) )
					{
						tmpItemDataDic[ partsName ].UI2DSprite.sprite2D = tmpItemDataDic[ partsName ].FaceSasikaeItem.spsR[ partsName+sasikaeName ];
						tmpItemDataDic[ partsName ].UI2DSprite.MakePixelPerfect();
					}
					else
					{
						//ないから通常の代用
						tmpItemDataDic[ partsName ].UI2DSprite.sprite2D = tmpItemDataDic[partsName].FaceSasikaeItem.sps[ partsName+sasikaeName ];
						tmpItemDataDic[ partsName ].UI2DSprite.MakePixelPerfect();
					}
				}
			}
		}
		
		private void _ExecChangeEyeBack( string partsName )
		{
			_Log();

			// Restores what _AvatarDraw showed. Angle 0 gets the normal Sprite; other angles get
			// SpriteR mirrored with the same width offset, or the normal Sprite when there is no
			// SpriteR.
			if( AngleIdx == 0 )
			{
				tmpItemDataDic[ partsName ].UI2DSprite.sprite2D = tmpItemDataDic[ partsName ].Sprite;
				tmpItemDataDic[ partsName ].UI2DSprite.MakePixelPerfect();
			}
			else
			{
				if( tmpItemDataDic[ partsName ].SpriteR == null )
				{
					tmpItemDataDic[ partsName ].UI2DSprite.sprite2D = tmpItemDataDic[ partsName ].Sprite;
					tmpItemDataDic[ partsName ].UI2DSprite.MakePixelPerfect();
				}
				else
				{
					tmpItemDataDic[ partsName ].UI2DSprite.sprite2D = tmpItemDataDic[ partsName ].SpriteR;
					tmpItemDataDic[ partsName ].UI2DSprite.MakePixelPerfect();
					tmpItemDataDic[ partsName ].UI2DSprite.transform.SetLocalScaleX( -1 );
					tmpItemDataDic[ partsName ].UI2DSprite.transform.SetLocalPositionX( tmpItemDataDic[ partsName ].AvatarPartsData.x+tmpItemDataDic[ partsName ].SpriteR.texture.width );
				}
			}
		}
		
		private void _ChangeEyeBack( int idx )
		{
			_Log();

			// Counterpart of _ChangeEye: restores the r or q 01 and 05 sprites and shows parts 02
			// to 04 again.
			if( idx == 1 || idx == 3 )
			{
				if ( tmpItemDataDic.ContainsKey ( "r01" ) ) _ExecChangeEyeBack( "r01" );
				if ( tmpItemDataDic.ContainsKey ( "r05" ) ) _ExecChangeEyeBack( "r05" );
				if ( tmpItemDataDic.ContainsKey ( "r02" ) ) tmpItemDataDic[ "r02" ].UI2DSprite.gameObject.SetActive ( true );
				if ( tmpItemDataDic.ContainsKey ( "r03" ) ) tmpItemDataDic[ "r03" ].UI2DSprite.gameObject.SetActive ( true );
				if ( tmpItemDataDic.ContainsKey ( "r04" ) ) tmpItemDataDic[ "r04" ].UI2DSprite.gameObject.SetActive ( true );
			}

			if( idx == 2 || idx == 3 )
			{
				if ( tmpItemDataDic.ContainsKey ( "q01" ) ) _ExecChangeEyeBack( "q01" );
				if ( tmpItemDataDic.ContainsKey ( "q05" ) ) _ExecChangeEyeBack( "q05" );
				if ( tmpItemDataDic.ContainsKey ( "q02" ) ) tmpItemDataDic[ "q02" ].UI2DSprite.gameObject.SetActive ( true );
				if ( tmpItemDataDic.ContainsKey ( "q03" ) ) tmpItemDataDic[ "q03" ].UI2DSprite.gameObject.SetActive ( true );
				if ( tmpItemDataDic.ContainsKey ( "q04" ) ) tmpItemDataDic[ "q04" ].UI2DSprite.gameObject.SetActive ( true );
			}
		}
		
		private void _ChangeMouth( string partsName )
		{
			_Log();

			// Each drawn mouth part takes the replacement keyed by part name plus partsName: from
			// its own FaceSasikaeItem when present, and from the mouth_change preset otherwise. A
			// missing key throws.
			for (int i = 0, max = SmileAvatarDefine.mouthParts.Length; i < max; i++) 
			{
				if( tmpItemDataDic.ContainsKey( SmileAvatarDefine.mouthParts[ i ] ) )
				{
					if( tmpItemDataDic[ SmileAvatarDefine.mouthParts[ i ] ].FaceSasikaeItem == null )
					{
						tmpItemDataDic[ SmileAvatarDefine.mouthParts[ i ] ].UI2DSprite.sprite2D = itemDataStock[ 0 ][ "mouth_change" ][ SmileAvatarDefine.mouthParts[ i ] + partsName ].Sprite;
						tmpItemDataDic[ SmileAvatarDefine.mouthParts[ i ] ].UI2DSprite.MakePixelPerfect();
					}
					else
					{
						tmpItemDataDic[ SmileAvatarDefine.mouthParts[ i ]].UI2DSprite.sprite2D = tmpItemDataDic[ SmileAvatarDefine.mouthParts[i]].FaceSasikaeItem.sps[ SmileAvatarDefine.mouthParts[ i ] + partsName ];
						tmpItemDataDic[ SmileAvatarDefine.mouthParts[ i ] ].UI2DSprite.MakePixelPerfect();
					}
				}
			}
		}
		
		private void _ChangeMouthBack()
		{
			_Log();

			// Restores the normal Sprite of every drawn mouth part, at any angle.
			for (int i = 0, max = SmileAvatarDefine.mouthParts.Length; i < max; i++) 
			{
				if( tmpItemDataDic.ContainsKey( SmileAvatarDefine.mouthParts[ i ] ) )
				{
					tmpItemDataDic[ SmileAvatarDefine.mouthParts[ i ] ].UI2DSprite.sprite2D = tmpItemDataDic[ SmileAvatarDefine.mouthParts[ i ] ].Sprite;
					tmpItemDataDic[ SmileAvatarDefine.mouthParts[ i ] ].UI2DSprite.MakePixelPerfect();
				}
			}
		}
		
		//目口位置変更
		private void _PositionChange( string[] parts, int position )
		{
			_Log();

			// Only angles 0 and 1 move parts. Position 0 restores the base y, 1 raises it by 1 and
			// 2 lowers it by 2, because the value itself is used as the offset.
			if( AngleIdx == 0 || AngleIdx == 1 )
			{
				for (int i = 0, max = parts.Length; i < max; i++) 
				{
					if( tmpItemDataDic.ContainsKey( parts[ i ] ) )
					{
						UnityEngine.Transform trans = tmpItemDataDic[ parts [ i ] ].UI2DSprite.transform;
						
						switch( position )
						{
							case 0: trans.SetLocalPositionY( tmpItemDataDic[ parts [ i ] ].AvatarPartsData.y ); break;
							case 1: trans.SetLocalPositionY( tmpItemDataDic[ parts [ i ] ].AvatarPartsData.y + position ); break;
							case 2: trans.SetLocalPositionY( tmpItemDataDic[ parts [ i ] ].AvatarPartsData.y - position ); break;
						}
					}
				}
			}
		}
		
		#region "Special Motion"
		//特殊モーション関連--------

		/// <summary>
		/// AvatarParameter更新用メソッド。
		/// </summary>
		private void _MotionSpecialControl()
		{
			// Runs one numbered step of the current motion, chosen by motionControlCnt from the m
			// marker: eye and mouth swaps, motion-item visibility and sounds. At angle 0 or 1 many
			// motions run a full step sequence, while other angles often only play the sound. The
			// counter is reset to 0 afterwards, so a step number with no case does nothing.
			_Log();

			//挨拶お辞儀
			switch( MotionIdx )
			{
			// Motions 8 and 16 play se_01 on every marker, whatever its step number.
			case 8:
			case 16:
				_PlaySE ( "se_01" );
				break;
			case 20: //横首
				if ( AngleIdx == 0 || AngleIdx == 1 )
				{
					switch ( motionControlCnt )
					{
						case 1:
							_PlaySE( "se_03" );
							break;
						case 2:
							_ChangeEye( 3 , "1" );
							_ChangeMouth("1");
							break;
						case 3:
							_ChangeEyeBack( 3 );
							_ChangeMouthBack();
							break;
					}
				}
				else
				{
					_PlaySE ( "se_03" );
				}
				break;
			case 24://ほっぺすり
				if ( AngleIdx == 0 || AngleIdx == 1 )
				{
					switch ( motionControlCnt )
					{
						case 1:
						   _ChangeEye ( 3, "2" );
						   _PlaySE ( "se_06" );
						   
						   break;
						case 2:
						   _PlaySE ( "se_06" );
						   
						   break;
						case 3:
						   _ChangeEyeBack( 3 );

						   break;
					}
				}
				else
				{
					switch ( motionControlCnt )
					{
						case 1:                        
						   _PlaySE ( "se_06" );
						   
						   break;
						case 2:
						   _PlaySE ( "se_06" );
						   
						   break;
					}
				}
				break;
			case 28://あくび
				if ( AngleIdx == 0 || AngleIdx == 1 )
				{
					switch ( motionControlCnt )
					{
						case 1:
							_ChangeEye ( 3, "2" );

							break;
						case 2:
							_PlaySE ( "se_06" );
							
							_ChangeEyeBack( 3 );
							_ChangeMouth( "1" );
							break;
						case 3:
							_PlaySE ( "se_06" );
							
							break;
						case 4:
							_ChangeMouthBack();
							
							break;
					}
				}
				else
				{
					_PlaySE ( "se_06" );
				}
				break;

			case 32://ごきげんななめ
				if ( AngleIdx == 0 || AngleIdx == 1 )
				{
					switch ( motionControlCnt )
					{
						case 1:
						   _ChangeEye ( 3, "1" );
						   _ChangeMouth ( "1" );
						   _PlaySE ( "se_06" );
						   
						   break;
						case 2:
						   _ChangeEyeBack( 3 );

						   break;
						case 3:
						   _ChangeMouthBack();

						   break;
					}
				}
				else
				{
					_PlaySE ( "se_06" );
				}
				break;
			case 36://くやしい
				if ( AngleIdx == 0 || AngleIdx == 1 )
				{
					switch ( motionControlCnt )
					{
						case 1:
							_ChangeEye ( 3, "1" );
							_ChangeMouth ( "1" );
							_PlaySE ( "se_10" );
						
							break;
						case 2:
							_ChangeEyeBack( 3 );
							
							break;
						case 3:
							_ChangeMouthBack();
							
							break;
					}
				}
				else
				{
					_PlaySE ( "se_10" );
				}
				
				break;
			case 40://ちら見
				if ( AngleIdx == 0 || AngleIdx == 1 )
				{
					switch ( motionControlCnt )
					{
						case 1:
							_PlaySE( "se_05" );
							
							break;
						case 2:
							_ChangeEye( 3, "2" );
							
							break;
						case 3:
							_ChangeEyeBack( 3 );
							
							break;
					}
				}
				else
				{
					_PlaySE( "se_05" );
				}
				break;
			case 44://ふてくされる
				if ( AngleIdx == 0 || AngleIdx == 1 )
				{
					switch ( motionControlCnt )
					{
						case 1:
							_PlaySE ( "se_06" );
							break;
						case 2:
							_ChangeEye ( 3, "2" );
						   break;
						case 3:
							_ChangeMouth ( "2" );
						   break;
						case 4:
							_ChangeEyeBack( 3 );
							break;
						case 5:
						  _ChangeMouthBack();
						   break;
					}
				}
				else
				{
					_PlaySE ( "se_06" );
				}
				break;
			case 48://グシュッ！！
				if ( AngleIdx == 0 || AngleIdx == 1 )
				{
					switch ( motionControlCnt )
					{
						case 1:
						   _ChangeEye ( 3, "2" );
						   _ChangeMouth ( "6" );
						   break;
						case 2:
						   _PlaySE ( "se_06" );
						   break;
						case 3:
						   _PlaySE ( "se_06" );
						   break;
						case 4:
						   _ChangeEyeBack( 3 );
						   break;
						case 5:
						   _ChangeMouthBack();
						   break;
					}
				}
				else
				{
					_PlaySE ( "se_06" );
				}
				break;
			case 52://泣きファイター
				if ( AngleIdx == 0 || AngleIdx == 1 )
				{
					switch ( motionControlCnt )
					{
						case 1:
							_ChangeEye ( 3, "1" );
							_PlaySE ( "se_06" );
							break;
						case 2:
							_ChangeMouth ( "1" );
							break;
						case 3:
							_PlaySE ( "se_06" );
							break;
						case 4:
							_ChangeEyeBack( 3 );
							break;
						case 5:
							_ChangeMouthBack();
							break;
					}
				}
				else
				{
					_PlaySE ( "se_06" );
				}
				break;
			case 56://痛っ
				if ( AngleIdx == 0 || AngleIdx == 1 )
				{
					switch ( motionControlCnt )
					{
						case 1:
							_ChangeEye ( 3, "2" );
							_ChangeMouth ( "5" );
							break;
						case 2:
							_PlaySE ( "se_04" );
							
							break;
						case 3:
							_ChangeEyeBack( 3 );
							_ChangeMouthBack();
							
							break;
					}
				}
				else
				{
					_PlaySE("se_04");
				}
				break;
			case 60://びっくり
				if ( AngleIdx == 0 || AngleIdx == 1 )
				{
					switch ( motionControlCnt )
					{
						case 1:
							_ChangeEye ( 3, "1" );
							_ChangeMouth ( "1" );
							
							_PlaySE( "se_03" );
							break;
						case 2:
							_ChangeEyeBack( 3 );
							
							break;
						case 3:
							_ChangeMouthBack();
							
							break;
					}
				}
				else
				{
					_PlaySE( "se_03" );
				}
				break;
			case 64://おこった
				if ( AngleIdx == 0 || AngleIdx == 1 )
				{
					switch ( motionControlCnt )
					{
						case 1:
							_ChangeEye ( 3, "2" );
							_ChangeMouth ( "2" );
						   break;
						case 2:
							_ChangeEyeBack( 3 );
							_ChangeMouth ( "2" );
						   break;
						case 3:
							_ChangeEye ( 3, "2" );
						   break;
						case 4:
							_ChangeMouth ( "3" );
						   break;
						case 5:
							_ChangeMouth ( "2" );
						   break;
						case 6:
							_ChangeEyeBack( 3 );
						   break;
						case 7:
							_ChangeMouthBack();
						   break;
					}
				}
				break;
			// Motions 68, 92 and 96 take no steps here; _AvatarDraw sets their face changes once.
			case 68://汗
				break;
			case 72://やったあ
				if ( AngleIdx == 0 || AngleIdx == 1 )
				{
					switch ( motionControlCnt )
					{
					   	case 1:
					   		_PlaySE ( "se_04" );
							break;
						case 2:
							_ChangeEye ( 3, "1" );
							_ChangeMouth ( "1" );
							break;
						case 3:
							_ChangeEyeBack( 3 );
							_ChangeMouthBack();
							break;
					}
				}
				else
				{
					_PlaySE ( "se_04" );
				}
				break;
			// Step 1 of motions 76 to 88 swaps h08, g08 and h07 to their SpriteS images when they
			// have one, and hides the listed neighbouring parts when h08 or h07 is swapped. Step 2
			// plays se_01. These changes last until the next redraw rebuilds the sprites.
			case 76://足つめ
			case 80:
			case 84:
			case 88:
				switch ( motionControlCnt )
				{
					case 1:
						if( tmpItemDataDic.ContainsKey( "h08" ) )
						{
							if( tmpItemDataDic[ "h08" ].SpriteS != null )
							{
								tmpItemDataDic[ "h08" ].UI2DSprite.sprite2D = tmpItemDataDic[ "h08" ].SpriteS;
								if( tmpItemDataDic.ContainsKey( "h02" ) ) tmpItemDataDic[ "h02" ].UI2DSprite.gameObject.SetActive( false );
								if( tmpItemDataDic.ContainsKey( "e08" ) ) tmpItemDataDic[ "e08" ].UI2DSprite.gameObject.SetActive( false );
								if( tmpItemDataDic.ContainsKey( "f08" ) ) tmpItemDataDic[ "f08" ].UI2DSprite.gameObject.SetActive( false );
								if( tmpItemDataDic.ContainsKey( "i08" ) ) tmpItemDataDic[ "i08" ].UI2DSprite.gameObject.SetActive( false );
								if( tmpItemDataDic.ContainsKey( "j08" ) ) tmpItemDataDic[ "j08" ].UI2DSprite.gameObject.SetActive( false );
								if( tmpItemDataDic.ContainsKey( "e07" ) ) tmpItemDataDic[ "e07" ].UI2DSprite.gameObject.SetActive( false );
								if( tmpItemDataDic.ContainsKey( "f07" ) ) tmpItemDataDic[ "f07" ].UI2DSprite.gameObject.SetActive( false );
								if( tmpItemDataDic.ContainsKey( "i07" ) ) tmpItemDataDic[ "i07" ].UI2DSprite.gameObject.SetActive( false );
								if( tmpItemDataDic.ContainsKey( "j07" ) ) tmpItemDataDic[ "j07" ].UI2DSprite.gameObject.SetActive( false );
							}
						}
						
						if( tmpItemDataDic.ContainsKey( "g08" ) )
						{
							if( tmpItemDataDic[ "g08" ].SpriteS != null )
							{
								tmpItemDataDic[ "g08" ].UI2DSprite.sprite2D = tmpItemDataDic[ "g08" ].SpriteS;
							}
						}
						
						if( tmpItemDataDic.ContainsKey( "h07" ) )
						{
							if( tmpItemDataDic[ "h07" ].SpriteS != null )
							{
								tmpItemDataDic[ "h07" ].UI2DSprite.sprite2D = tmpItemDataDic[ "h07" ].SpriteS;
								if( tmpItemDataDic.ContainsKey( "h23" ) ) tmpItemDataDic[ "h23" ].UI2DSprite.gameObject.SetActive( false );
								if( tmpItemDataDic.ContainsKey( "e09" ) ) tmpItemDataDic[ "e09" ].UI2DSprite.gameObject.SetActive( false );
								if( tmpItemDataDic.ContainsKey( "f09" ) ) tmpItemDataDic[ "f09" ].UI2DSprite.gameObject.SetActive( false );
								if( tmpItemDataDic.ContainsKey( "i09" ) ) tmpItemDataDic[ "i09" ].UI2DSprite.gameObject.SetActive( false );
								if( tmpItemDataDic.ContainsKey( "j09" ) ) tmpItemDataDic[ "j09" ].UI2DSprite.gameObject.SetActive( false );
								if( tmpItemDataDic.ContainsKey( "e06" ) ) tmpItemDataDic[ "e06" ].UI2DSprite.gameObject.SetActive( false );
								if( tmpItemDataDic.ContainsKey( "f06" ) ) tmpItemDataDic[ "f06" ].UI2DSprite.gameObject.SetActive( false );
								if( tmpItemDataDic.ContainsKey( "i06" ) ) tmpItemDataDic[ "i06" ].UI2DSprite.gameObject.SetActive( false );
								if( tmpItemDataDic.ContainsKey( "j06" ) ) tmpItemDataDic[ "j06" ].UI2DSprite.gameObject.SetActive( false );
							}
						}
					break;
					case 2:
						_PlaySE ( "se_01" );
					break;
				}
			break;
			case 92://タイムジャンプ
				break;
			case 96://カメラアイ
				break;
			case 100://LIVEチェック！
					
			 	// The motion 100 steps show the n09d motion item, swap eyes and then mouth, play
			 	// two sounds, restore the face, and hide the item again at step 7.
			 	switch ( motionControlCnt )
				{
					case 1:
						tmpItemDataDic[ "n09d" ].UI2DSprite.gameObject.SetActive( true );
						break;
					case 2:
						_ChangeEye ( 3, "1" );

						break;
					case 3:
						_ChangeMouth ( "1" );
						break;
					case 4:
						_PlaySE ( "se_06" );
						
						break;
					case 5:
						_PlaySE ( "se_06" );
						break;
					case 6:
						_ChangeEyeBack( 3 );
						_ChangeMouthBack();
						
						break;
					case 7:
						tmpItemDataDic[ "n09d" ].UI2DSprite.gameObject.SetActive( false );

						break;
				}
				break;
			case 104://ビッグ・バトルフィーバー！！
			  	// The motion 104 steps mirror motion 100 with the d09d item and se_09, hiding the
			  	// item at step 4 and restoring the face at step 5.
			  	switch ( motionControlCnt )
				{
					case 1:
						tmpItemDataDic[ "d09d" ].UI2DSprite.gameObject.SetActive( true );
						
						break;
					case 2:
						_ChangeEye ( 3, "1" );
						
						break;
					case 3:
						_ChangeMouth ( "1" );
						_PlaySE ( "se_09" );
						
						break;
					case 4:
						tmpItemDataDic[ "d09d" ].UI2DSprite.gameObject.SetActive( false );
						
						break;
					case 5:
						_ChangeEyeBack( 3 );
						_ChangeMouthBack();
						
						break;
				}
				break;
			case 108://チズガタリ！
			 	switch ( motionControlCnt )
				{
					case 1:
						_PlaySE ( "se_06" );
						
						break;
					case 2:
						_PlaySE ( "se_06" );
						
						break;
				}
				break;
			case 112://明日への元気
				if ( AngleIdx == 0 || AngleIdx == 1 )
				{
					switch ( motionControlCnt )
					{
						case 1:
							_ChangeEye ( 3, "2" );
							break;
						case 2:
							_ChangeEye ( 3, "3" );
							
							_ChangeMouth ( "3" );
							_PlaySE ( "se_02" );
							
							break;
						case 3:
							_ChangeEye ( 3, "2" );
							
							_ChangeMouthBack();
							
							break;
						case 4:
							_ChangeEyeBack( 3 );
							
							break;
					}
				}
				else
				{
					_PlaySE ( "se_02" );
				}
				break;
			case 116://ファイトです！
				if ( AngleIdx == 0 || AngleIdx == 1 )
				{
					switch ( motionControlCnt )
					{
						case 1:
							_ChangeEye ( 3, "2" );
							break;
						case 2:
							_ChangeEye ( 3, "3" );
							
							_ChangeMouth ( "3" );
							_PlaySE ( "se_02" );
							
							break;
					}
				}
				else
				{
					_PlaySE ( "se_02" );
				}
				break;
			case 120://ハトネチカの大作戦
				if ( AngleIdx == 0 || AngleIdx == 1 )
				{
					switch ( motionControlCnt )
					{
						case 1:
							_ChangeEye ( 3, "4" );
							_ChangeMouth ( "4" );
							
							break;
						case 2:
							_PlaySE ( "se_06" );
							
							break;
						case 3:
							_ChangeEye ( 3, "2" );
							
							break;
						case 4:
							_ChangeEyeBack( 3 );
							
							break;
						case 5:
							_ChangeMouthBack();
							
							break;
					}
				}
				else
				{
					_PlaySE ( "se_06" );
				}
				break;
			// Motions 124 and 128 apply their change on every marker: 124 swaps only the q eye,
			// and 128 swaps the r eye and the mouth. MotionPlayEnd keeps both motions on their
			// finished state.
			case 124://ウィンク+
				_ChangeEye ( 2, "1" );
				break;
			case 128://目ぱちくり+
				_ChangeEye ( 1, "1" );
				
				_ChangeMouth ( "1" );
				break;
			case 132://両手上
				switch ( motionControlCnt )
				{
					case 1:
						_ChangeEye ( 3, "1" );
					   break;
					case 2:
						_ChangeEyeBack( 3 );
					   break;
					case 3:
						_ChangeEye ( 3, "1" );
						_ChangeMouth ( "1" );
					   break;
					case 4:
						_ChangeEyeBack( 3 );
					   break;
					case 5:
						_ChangeMouthBack();
					   break;
				}
				break;
			case 136://ウィンクAvatar
				switch ( motionControlCnt )
				{
					case 1:
						_ChangeEye ( 1, "1" );
						_ChangeMouth ( "1" );
						
						break;
					case 2:
						_ChangeEyeBack( 1 );
						
						break;
					case 3:
						_ChangeMouthBack();
						
						break;
					case 4:
						_ChangeMouth ( "1" );
						
						break;
					case 5:
						_ChangeEye ( 3, "1" );
						
						break;
					case 6:
						_ChangeEyeBack( 3 );
						
						break;
					case 7:
						_ChangeMouthBack();
						
						break;
				}
				break;
			case 140://ピストルポーズ
				if ( AngleIdx == 0 || AngleIdx == 1 )
				{
					switch ( motionControlCnt )
					{
					   	case 1:
					   		tmpItemDataDic[ "d09d" ].UI2DSprite.gameObject.SetActive( true );
							break;
						case 2:
							_ChangeEye ( 3, "1" );
							break;
						case 3:
							_ChangeMouth ( "1" );
							break;
						case 4:
							_PlaySE ( "se_06" );
							break;
						case 5:
							_PlaySE ( "se_06" );
							break;
						case 6:
							tmpItemDataDic[ "d09d" ].UI2DSprite.gameObject.SetActive( false );
							break;
						case 7:
							_ChangeEyeBack( 3 );
							_ChangeMouthBack();
							break;
					}
				}
				else
				{
			   		switch ( motionControlCnt )
					{
				   		case 1:
				   			tmpItemDataDic[ "d09d" ].UI2DSprite.gameObject.SetActive( true );
							break;
				   		case 2:
				   			_PlaySE ( "se_06" );
							break;
				   		case 3:
				   			_PlaySE ( "se_06" );
							break;
				   		case 4:
				   			tmpItemDataDic[ "d09d" ].UI2DSprite.gameObject.SetActive( false );
							break;
			   		}
				}
				break;
			case 144://ダブルピース
				switch ( motionControlCnt )
				{
					case 1:
						_ChangeEye ( 3, "1" );
						break;
					case 2:
						_ChangeEyeBack( 3 );
						break;
					case 3:
						_ChangeEye ( 1, "1" );
						_ChangeMouth ( "1" );
						break;
					case 4:
						_ChangeEyeBack( 1 );
						break;
					case 5:
						_ChangeMouthBack();
						break;
					case 6:
						_ChangeEye ( 3, "1" );
						break;
					case 7:
						_ChangeEyeBack( 3 );
						break;
					case 8:
						_ChangeEye ( 3, "2" );
						break;
					case 9:
						_ChangeEyeBack( 3 );
						break;
					case 10:
						_ChangeMouth ( "1" );
						break;
					case 11:
						_ChangeMouthBack();
						break;
					case 12:
						_ChangeEye ( 3, "1" );
						_ChangeMouth ( "1" );
						break;
					case 13:
						_ChangeEyeBack( 3 );
						break;
					case 14:
						_ChangeMouthBack();
						break;
				}
				break;
			case 148://いたずら
				switch ( motionControlCnt )
				{
					case 1:
						_ChangeMouth ( "1" );
						break;
					case 2:
						_ChangeMouthBack();
						break;
					case 3:
						_ChangeEye ( 3, "1" );
						break;
					case 4:
						_ChangeEyeBack( 3 );
						break;
					case 5:
						_ChangeMouth ( "1" );
						break;
					case 6:
						_ChangeEye ( 3, "1" );
						break;
					case 7:
						_ChangeEyeBack( 3 );
						break;
					case 8:
						_ChangeMouthBack();
						break;
					case 9:
						_ChangeEye ( 3, "1" );
						break;
					case 10:
						_ChangeMouth ( "1" );
						break;
					case 11:
						_ChangeMouthBack();
						break;
					case 12:
						_ChangeEyeBack( 3 );
						break;
				}
				break;
			case 152://わあい
				switch ( motionControlCnt )
				{
					case 1:
						_ChangeMouth ( "1" );
						break;
					case 2:
						_PlaySE ( "se_06" );
						break;
					case 3:
						_PlaySE ( "se_06" );
						break;
					case 4:
						_ChangeMouthBack();
						break;
				}
				break;
			}
			// Resetting here makes each marker act once; the next m marker sets a new step.
			motionControlCnt = 0;
		}
		#endregion
		
		/// <summary>
		/// アイテム変更メソッド
		/// </summary>
		/// <param name="data">アイテム情報</param>
		public string ChangeItem( ItemData data, bool loading = true )
		{
			// Toggles an item on the avatar and returns what was taken off. It returns the removed
			// or replaced item id; string.Empty when nothing was replaced; "-1" when the capped
			// categories already hold five items; "-2" when a multi-frame item would join three
			// others; or null for a worn item in the listed categories or subcategories, which is
			// left on.
			_Log();

			//アイテムOut情報.
			string outId	= string.Empty;
			
			//着に上限があるかチェック
			bool isItem		= false;
			int overCount	= 0;
			int frameCount	= 0;
			
			// Counts are gathered only when the item is not already in avatarItemData. For a worn
			// item they stay 0, so neither limit applies when taking it off.
			if( avatarItemData.ContainsKey( data.item_id ) )
			{
				isItem = true;
			}
			else
			{
				for( int i = 0; i < itemIds.Count; i++ )
				{
					if( data.item_id == itemIds[ i ] )
					{
						isItem = true;
						break;
					}
					else
					{
						// Items in categories 0600, 0700 and 0800 count toward the five-item cap.
						// Among the rest, an item sharing the new item's subcategory becomes outId
						// (the last match wins), and other multi-frame items count toward the
						// three-item cap.
						if( avatarItemData[ itemIds[ i ] ].category_id == "0600" || avatarItemData[ itemIds[ i ] ].category_id == "0700" || avatarItemData[ itemIds[ i ] ].category_id == "0800")
						{
							overCount++;
						}
						else
						{
							if( avatarItemData[itemIds[ i ]].subcategory_id == data.subcategory_id )
							{
								outId = itemIds[ i ];
							}
							else if( avatarItemData[itemIds[ i ]].frame_count > 1 )
							{
								frameCount++;
							}
						}
					}
				}
			}

			if(data.category_id == "0600" || data.category_id == "0700" || data.category_id == "0800")
			{
				if( overCount >= 5 )
				{
					return "-1";
				}
			}
			
			if( data.frame_count > 1 && frameCount >= 3 )
			{
				return "-2";
			}
			
			if( isItem ) //もう着ている場合は終了する
			{
				if( avatarItemData[ data.item_id ].category_id == "0100" || avatarItemData[ data.item_id ].subcategory_id == "7001" || avatarItemData[ data.item_id ].subcategory_id == "7002" || avatarItemData[ data.item_id ].subcategory_id == "7003" || avatarItemData[ data.item_id ].subcategory_id == "7004" || avatarItemData[ data.item_id ].subcategory_id == "7005"  || avatarItemData[ data.item_id ].subcategory_id == "7006" || avatarItemData[ data.item_id ].category_id == "8000"|| avatarItemData[ data.item_id ].category_id == "9000" || avatarItemData[ data.item_id ].category_id == "9999" ) 
				{
					return null;
				}
				
				// ItemClear returns all drawn sprites and clears the face ids and draw flags
				// before the lists change, since loading rebuilds them from itemIds.
				ItemClear();
				itemIds.Remove( data.item_id );
				avatarItemData.Remove ( data.item_id );
				
				outId = data.item_id;
			}
			else
			{
				if( outId != string.Empty )
				{
					ItemClear();
					itemIds.Remove( outId );
					avatarItemData.Remove ( outId );
				}

				// The new item goes to the end of itemIds, after any same-subcategory item has
				// been removed. Nothing is shown until ItemLoadAll, which runs here only when
				// loading is true.
				itemIds.Add( data.item_id );
				avatarItemData.Add( data.item_id, data );
			}
			
			// UnderwearCheck then adds or removes the underwear entry to match the new set of
			// items.
			UnderwearCheck();

			if( loading ) ItemLoadAll();
			
			return outId;
		}
		
		/// <summary>
		/// Gets the item identifier.
		/// </summary>
		/// <returns>
		/// The item identifier.
		/// </returns>
		/// <param name='subcategoryId'>
		/// Subcategory identifier.
		/// </param>
		public string GetItemId( string subcategoryId )
		{
			_Log();

			// Returns the first worn item of the subcategory in itemIds order, or string.Empty
			// when none matches.
			string tmpId = string.Empty;
			
			for( int i = 0; i < itemIds.Count; i++ )
			{
				if( avatarItemData[ itemIds[ i ] ].subcategory_id == subcategoryId )
				{
					tmpId = itemIds[ i ];
					break;
				}
			}
			
			return tmpId;
		}
		
		/// <summary>
		/// 所持アイテム確認のログ
		/// </summary>
		public void ShowItemLog()
		{			
			// Logs subcategory, item id and bundle version for each worn item, in itemIds order.
			for( int i = 0; i < itemIds.Count; i++ )
			{
				Debug.Log( string.Format( "SubCategoryID:{0} ,ItemID:{1} ,BundleVersion:{2}", avatarItemData[ itemIds[ i ] ].subcategory_id, avatarItemData[ itemIds[ i ] ].item_id, avatarItemData[ itemIds[ i ] ].bundle_version ) );
			}
		}
		
		public void SetDefaultHair()
		{
			_Log();

			// Swaps the current 0101 item for the default hair that _CheckBundleData recorded.
			// With no current hair, the removals run on the empty id and change nothing. There is
			// no reload, so the change appears after the next ItemLoadAll.
			string hairId = GetItemId( "0101" );
			avatarItemData.Remove( hairId );
			itemIds.Remove( hairId );
			itemIds.Add( defHairId );
			avatarItemData.Add( defHairId, defHairItemData );
		}

		/// <summary>
		/// アイテムのオールアウト.
		/// </summary>
		public void AllOutItem( bool loadExec = true )
		{
			_Log();

			// Keeps only items of categories 7000, 9000 and 9999 and drops all others from
			// avatarItemData, then appends the underwear and the default hair. ItemClear runs
			// before itemIds is replaced, and loading follows only when loadExec is true.
			List<string> newItemIds = new List<string>();

			for (int i = 0, max = itemIds.Count; i < max; i++) 
			{
				if( avatarItemData[ itemIds[ i ] ].category_id == "7000" || avatarItemData[ itemIds[ i ] ].category_id == "9000" || avatarItemData[ itemIds[ i ] ].category_id == "9999" )
				{
					newItemIds.Add( itemIds[ i ] );
				}
				else
				{
					avatarItemData.Remove( itemIds[ i ] );
				}
			}
			
			newItemIds.Add( _UNDER_WEAR_ID );
			newItemIds.Add( defHairId );
			
			ItemClear();
			itemIds = newItemIds;
			
			// The underwear and default hair entries are added back only when missing, so
			// avatarItemData holds one entry each.
			if( !avatarItemData.ContainsKey( _UNDER_WEAR_ID ) )
			{
				avatarItemData.Add( _UNDER_WEAR_ID, _UNDER_WEAR_ITEM_DATA );
			}
			
			if( !avatarItemData.ContainsKey( defHairId ) )
			{
				avatarItemData.Add( defHairId, defHairItemData );
			}
			
			if( loadExec ) ItemLoadAll();
		}
		
		/// <summary>
		/// 下着のチェック
		/// </summary>
		private void UnderwearCheck()
		{
			_Log();

			// Keeps underwear and body clothing exclusive. With no item of subcategory 0201, 0302
			// or 0401 and no underwear, underwear is appended; with both present, underwear is
			// removed. The avatar is not reloaded here.
			bool isUnderwear = false;
			bool isBocyCloth = false;
			
			for( int i = 0, max = itemIds.Count; i < max; i++ )
			{
				if( itemIds[ i ] == _UNDER_WEAR_ID )isUnderwear = true;
				if( avatarItemData[ itemIds[ i ] ].subcategory_id == "0201" || avatarItemData[ itemIds[ i ] ].subcategory_id == "0302" || avatarItemData[ itemIds[ i ] ].subcategory_id == "0401" )isBocyCloth = true;
			}
			
			if( !isBocyCloth && !isUnderwear )
			{
				itemIds.Add( _UNDER_WEAR_ID );
				avatarItemData.Add( _UNDER_WEAR_ID, _UNDER_WEAR_ITEM_DATA );
			}
			
			if( isBocyCloth && isUnderwear )
			{
				itemIds.Remove( _UNDER_WEAR_ID );
				avatarItemData.Remove ( _UNDER_WEAR_ID );
			}
		}
		
		/// <summary>
		/// Underwear of check usable
		/// </summary>
		/// <returns>
		/// The enabled.
		/// </returns>
		public bool UnderwearEnabled()
		{
			_Log();

			// Runs the same adjustment first. With itemIds and avatarItemData in step, the answer
			// is true when no body clothing is worn, and the lists may change as a side effect.
			UnderwearCheck();

			return avatarItemData.ContainsKey( _UNDER_WEAR_ID );
		}

		/// <summary>
		/// セーブデータのセット
		/// </summary>
		/// <param name="id">ID.</param>
		public void SetSaveData( string id )
		{
			_Log();

			// The save string is item ids joined by '_' ("100_200" gives two ids). Only itemIds is
			// replaced, so every id needs an entry already in avatarItemData, which _ItemLoad and
			// _CheckBundleData read.
			ItemClear();
			itemIds.Clear();
			itemIds.AddRange( id.Split( '_' ) );
			
			ItemLoadAll();
		}
		
		/// <summary>
		/// 着てるアイテム・ロードしているアイテムの情報を初期化
		/// </summary>
		public void ItemClear()
		{
			_Log();

			// Resets only the per-draw state: counters, drawn sprites, face item ids and draw
			// flags. The cached part tables in itemDataStock and the item lists stay, so a
			// following ItemLoadAll reuses stocked items.
			_LoadCount_Items	= 0;
			motionControlCnt = 0;
			
			_ClearTmp();
			        
			ItemId_Eye		= "0";
			ItemId_EyeBrow	= "0";
			ItemId_Mouth	= "0";
			ItemId_Cheek	= "0";
			ItemId_Hige		= "0";

			for( int i = 0, max = drawFlags.Length; i < max; i++ )
			{
				drawFlags[ i ] = false;
			}
		}
		
		/// <summary>
		/// 作業ストックの初期化
		/// </summary>
		private void _ClearTmp()
		{
			_Log();

			// Each drawn sprite's colour is reset before it returns to the pool, so a reused
			// sprite does not keep a face or skin tint. The effect and animation queues are
			// cleared with it because they refer to the returned parts.
			foreach ( KeyValuePair<string, AvatarItemData> tmp in tmpItemDataDic )
			{
				tmp.Value.UI2DSprite.color = SmileAvatarDefine.defColor;
				
				_ReturnObject ( tmp.Value.UI2DSprite );
			}
			
			tmpItemDataDic.Clear();
			
			//エフェクトストックの初期化
			effectActionTmp.Clear();
			
			//アニメーションストックの初期化
			animationPartsTmp.Clear();
		}
		
		/// <summary>
		/// 初期状態に戻す
		/// </summary>
		public void SetDefault()
		{
			_Log();

			ItemClear();
			
			// New copies of the default list and dictionary are made, so later ChangeItem calls do
			// not alter the defaults. The ItemData objects inside are shared references, not
			// copies.
			itemIds 		= new List<string>( defItemIds );
			avatarItemData 	= new Dictionary<string, ItemData>( defAvatarItemData );
			
			PartsColor.Set( _DefaultPartsColor );
			PartsPosition.Set( _DefaultPartsPosition );
			
			ItemLoadAll();
		}
		#endregion
		
		#region "ObjectPool"
		//オブジェクト貸出関連--------
		
		/// <summary>
		/// スプライト借る
		/// </summary>
		/// <returns>The object.</returns>
		private UI2DSprite BorrowObject()
		{
			_Log();

			UI2DSprite ob;
			
			// Reuses a returned sprite when the stack has one and reactivates it. Otherwise it
			// creates a new child GameObject on this manager's layer with a UI2DSprite. The caller
			// sets parent, transform and sprite.
			if( UI2DSpriteStack.Count == 0 )
			{
				//新規作成
				GameObject obj = new GameObject( "ItemSprite" );
				obj.transform.SetParent( transform, false );
				
				//ここでレイヤーのセット！SetActiveした後では変更できなかった・・・
				obj.layer = gameObject.layer;
				
				ob = obj.AddComponent< UI2DSprite >();
			}
			else
			{
				ob = UI2DSpriteStack.Pop();
				ob.gameObject.SetActive( true );
			}
			
			return ob;
		}
		
		/// <summary>
		/// スプライト返す
		/// </summary>
		/// <param name="ob">Ob.</param>
		private void _ReturnObject( UI2DSprite ob )
		{
			_Log();

			// The sprite is deactivated and emptied rather than destroyed; BorrowObject activates
			// it again when it is reused.
			ob.gameObject.SetActive( false );
			ob.sprite2D = null;
			UI2DSpriteStack.Push( ob );
		}
		#endregion
		
		/// <summary>
		/// モーションを停止する。
		/// </summary>
		public void MotionDisable()
		{
			_Log();

			// Parks the current motion in tmpMotionIdx and sets MotionIdx to -1. The next load
			// completion in _CheckLoadFinish restores the motion and draws without playing an
			// animation.
			tmpMotionIdx = MotionIdx;
			
			MotionIdx = -1;
		}
		
		/// <summary>
		/// アバターロードコンプリートアクション実行
		/// WWWエラー等ではスルーする
		/// </summary>
		private void _CallAvatarLoadCompOneShot()
		{
			_Log();

			// Invokes AvatarLoadComp at most once per assignment. The field is cleared after the
			// call, so a handler has to be assigned again for the next load, and a handler
			// assigned from inside the call is cleared too.
			if( AvatarLoadComp == null ) return;
			
			AvatarLoadComp();
			AvatarLoadComp = null;
		}
		
		/// <summary>
		/// アバターモーションコンプリートアクション実行
		/// </summary>
		private void _CallAvatarMotionCompOneShot()
		{
			_Log();

			// Same one-shot rule for AvatarMotionComp, which MotionPlayEnd fires.
			if(AvatarMotionComp == null) return;
			
			AvatarMotionComp();
			AvatarMotionComp = null;
		}
		
		/// <summary>
		/// ローカルアバターデータロード
		/// </summary>
		private AvatarGetReceive _LoadDefaultAvatarGetReceive ()
		{
			_Log();

			// Reads the default avatar JSON from Resources at SmileAvatar/defAvatarGet and maps it
			// with LitJson. The as cast yields null if the asset is absent or is not a TextAsset.
			TextAsset defAvatarTxt = Resources.Load( "SmileAvatar/defAvatarGet" ) as TextAsset;
			return LitJson.JsonMapper.ToObject< AvatarGetReceive >( defAvatarTxt.text );
		}
		
		#region "SE"
		//アバターSE関連--------
		
		/// <summary>
		/// AvatarSEを鳴らす。
		/// </summary>
		private void _PlaySE( string id )
		{
			_Log();

			// The id has to be a key loaded by _LoadItemData_AvatarSE. Setting the clip and
			// calling Play restarts the single source, so a new sound cuts off the previous one.
			audioSource.clip = avatarSEs[ id ];
			audioSource.Play();
		}
		
		/// <summary>
		/// MotionIdxによってSeをMuteするか決める処理
		/// </summary>
		private void _SetupSEVolume(int motionId)
		{
			// Motion 32 is muted. Every other motion uses the SEVolume player preference, which
			// PlayerPrefs returns as 0 when the key is absent.
			audioSource.volume = motionId == 32 ? 0 : PlayerPrefs.GetFloat("SEVolume");
		}
		#endregion
		
		/// <summary>
		/// LogLevel explicit Debug.Log.
		/// </summary>
		private void _Log( object s = null, bool isStart = true ) { }
		
		/// <summary>
		/// LogLevel explicit URL Log.
		/// </summary>
		private void _Url( object s = null, bool isStart = true ) { }
	}
}
