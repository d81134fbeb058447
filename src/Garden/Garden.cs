/*
 * Runs the garden screen as a single MonoBehaviour. Start begins a chain of encrypted server calls
 * in which each Done callback starts the next one: event list, event art bundles, garden state,
 * user data, avatar, and finally the animal list, after which the loading fade is lifted. Most
 * player actions walk the avatar with iTween to a spot, and that walk's completion method then
 * sends the request for a draw, harvest, paid harvest, watering or scene change. Shared fields tie
 * the flows together: tweenAble blocks a second action while one is running, loadStatus tells the
 * shared loaders which screen to finish on, and gardenFlag separates the home garden from an
 * animal's island. Update animates sprite frames and the harvest countdown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.adjust.sdk;

namespace Garden
{
	/// <summary>
	/// Keeps all screen state in fields shared by request callbacks, coroutines and tween
	/// completion methods. Most flows hide panelUI and btnAnimal while they are busy and show them
	/// again when their last step ends, so any new flow should do the same.
	/// </summary>
	public class Garden : ViewBase
	{
		public GameObject panelGarden;
		public GameObject panelUI;
		public GameObject panelAnimal;
		/// <summary>
		/// Created under panelUI in Start, which means it disappears whenever panelUI is hidden
		/// during walks and on animal islands. CloseFooter closes its sub menus.
		/// </summary>
		private Common.MenuManager menuManager;

		/// <summary>
		/// 昼のソラ
		/// </summary>
		public GameObject spriteSkyDay;
		/// <summary>
		/// 夜のソラ
		/// </summary>
		public GameObject spriteSkyNight;
		/// <summary>
		/// ぐらこん家スプライト
		/// </summary>
		public UISprite spriteHome;
		/// <summary>
		/// 無人島スプライト
		/// </summary>
		public UISprite spriteIsland;
		/// <summary>
		/// Shown instead of spriteIsland only when the event bundle contains island art. Otherwise
		/// the atlas island sprite stays visible.
		/// </summary>
		public UI2DSprite spriteIsland2D;

		/// <summary>
		/// ユーザネーム表示バー
		/// </summary>
		public UILabel				labelName;
		/// <summary>
		/// ユーザネーム表示バー
		/// </summary>
		private string				tmpName;
		/// <summary>
		/// SetAnimalIsland switches its sprite to show an animal's name. SetAvatarIslandPosition
		/// restores the player's own look.
		/// </summary>
		public Common.UserNameLabel userNameLabel;

		/// <summary>
		/// ぐらこん
		/// </summary>
		public GameObject			avatarObject;
		/// <summary>
		/// Plays every avatar motion. Its AvatarLoadComp callback continues the load chain, and its
		/// AvatarMotionComp callback reports the end of a harvest motion back to this class.
		/// </summary>
		public SmileAvatar.SmileAvatarManager smileAvatarManager;

		/// <summary>
		/// TweenPositionを行うオブジェクトの設定
		/// </summary>
		private Hashtable hashtableNPC;
		/// <summary>
		/// iTween argument tables are built once in Start, one per destination. Each click rewrites
		/// the table's time entry from the current distance before reusing it, so these tables must
		/// not be rebuilt between moves.
		/// </summary>
		private Hashtable hashtableWater;
		private Hashtable hashtableDig;
		/// <summary>
		/// Shared by the free harvest and the paid harvest. Its completion method name is rewritten
		/// before each use so the same walk can end in either flow.
		/// </summary>
		private Hashtable hashtableDig2;
		private Hashtable hashtableHome;

		/// <summary>
		/// 初期木
		/// </summary>
		public UISprite				defTree;
		/// <summary>
		/// イベント木
		/// </summary>
		public UI2DSprite			eventTree;
		/// <summary>
		/// npc
		/// </summary>
		public UI2DSprite			sprite2DNPC;
		/// <summary>
		/// npcSprite情報
		/// </summary>
		private Sprite[]			spriteNPC = null;

		/// <summary>
		/// イベント影響で表示が変わるnpc情報
		/// </summary>
		private Data.NpcData		eventNpcData = null;
		/// <summary>
		/// ねこ子情報
		/// </summary>
		private Data.NpcData		tmpNpcData = null;

		/// <summary>
		/// キラ
		/// </summary>
		public UI2DSprite			sprite2DDig;
		/// <summary>
		/// キラSprite情報
		/// </summary>
		private Sprite[]			spriteDig = null;
		/// <summary>
		/// 掘るボタン
		/// </summary>
		public BoxCollider colliderDig;

		/// <summary>
		/// 水辺
		/// </summary>
		public GameObject			water;



		/// <summary>
		/// Seconds into the current 2-second animation cycle that Update uses to choose NPC and
		/// sparkle frames. It is reset to zero once it passes 2.
		/// </summary>
		private float				sumDeltaTime;
		/// <summary>
		/// False while an avatar walk or action runs, so the click handlers ignore further taps
		/// until the flow that cleared it sets it back. Any new action must restore it, or the
		/// screen stops responding to these taps.
		/// </summary>
		private bool                tweenAble;
		/// <summary>
		/// Records which of the two watering events has arrived, the walk end or the server reply.
		/// Whichever comes second restores input.
		/// </summary>
		private int                 tweenCnt;
		/// <summary>
		/// モーション完了したかチェックする
		/// </summary>
		private bool                motionFinish;


		/// <summary>
		/// 昼雲
		/// </summary>
		public TweenPosition tweenCloud0;
		public TweenAlpha tweenStar0;
		public TweenAlpha tweenStar1;
		public TweenAlpha tweenStar2;
		public TweenAlpha tweenStar3;
		public TweenAlpha tweenStar4;
		public TweenAlpha tweenStar5;
		public TweenAlpha tweenStar6;
		public TweenAlpha tweenStar7;
		public TweenAlpha tweenStar8;
		public TweenAlpha tweenStar9;
		
		/// <summary>
		/// イベントID
		/// </summary>
		private	string					eventId;
		/// <summary>
		/// 1 runs the prize-draw flow and any other value runs the harvest flow. Only 2 loads crop
		/// art and enables the countdown in Update.
		/// </summary>
		private uint					eventType;
		/// <summary>
		/// Used both in the bundle path and as the cache version for LoadFromCacheOrDownload, so a
		/// new version number forces a fresh download.
		/// </summary>
		private uint					eventBundleVersion;
		/// <summary>
		/// Draws left in the gacha event. The dig marker is shown only while this is above zero,
		/// and EventGachaExecuteDone lowers it after each draw.
		/// </summary>
		private uint					remainCount;
		/// <summary>
		/// Filled by EventGetDone for harvest events only. GetEventObject loads one display sprite
		/// for each entry.
		/// </summary>
		private Data.EventCropData[]	eventCropData;
		/// <summary>
		/// Maps a crop id to its display sprite. CreateEventPop2 looks up harvested items here by
		/// item_id.
		/// </summary>
		private Dictionary<string,Sprite> eventCropTex;
		/// <summary>
		/// Gem cost of an extra harvest, taken from the garden reply and compared with gemBar.Gem
		/// before the confirmation popup.
		/// </summary>
		private uint					paidHarvestPrice;

		public UI2DSprite spriteTime;
		public UILabel labelTime;
		/// <summary>
		/// Server wait until the next free harvest, counted from startTime. Update subtracts the
		/// elapsed time each frame to show the countdown.
		/// </summary>
		private float secondToHarvest;
		/// <summary>
		/// Set in Start and reset when each harvest reply arrives, so that secondToHarvest always
		/// counts from the moment its value was received.
		/// </summary>
		private System.DateTime startTime;
		
		/// <summary>
		/// Shown only while the harvest is cooling down. Tapping it buys an extra harvest, and its
		/// sprite comes from the event bundle.
		/// </summary>
		public UI2DSprite	btnPurchase;

		/// <summary>
		/// ポップアップ
		/// </summary>
		public GameObject	popupWin;
		public UISprite		spriteModalPop;
		public TweenAlpha	tweenAlphaModalPop;
		public TweenScale	tweenScalePop;
		public TweenAlpha	tweenAlphaPop;

		/// <summary>
		/// 共通セレクトボタンサウンド
		/// </summary>
		public UIPlaySound		commonBtnSE;

		/// <summary>
		/// ポップアップの中身
		/// </summary>
		public UILabel			labelRest;
		public UI2DSprite		spriteTitle;
		public UI2DSprite		spriteDisp;
		public UISprite			spriteJem;
		public UILabel			labelItemName;

		/// <summary>
		/// Result popup for harvests. The gacha flow uses popupWin and its tweens instead.
		/// </summary>
		public EventPopup2		eventPopup2;



		/// <summary>
		/// モーダル
		/// </summary>
		public GameObject		modal;
		public UISprite			spriteModal;
		public TweenAlpha		tweenAlphaModal;

		public UIScrollView		uiScrollViewAnimal;
		public UIGrid			gridAnimal;
		/// <summary>
		/// Template row that NpcGetListDone clones into gridAnimal once per animal.
		/// </summary>
		public AnimalContents	animalContents;

		/// <summary>
		/// 連続でanimalPanel開けるように管理用
		/// </summary>
		public Dictionary<string, AnimalContents> animalContentsDic;
		/// <summary>
		/// 新しい子犬からプレゼントの個数 
		/// </summary>
		public GameObject	spriteGift;
		/// <summary>
		/// Number of animals with a pending level-up reward in the last list. When it is 1,
		/// collecting that reward hides spriteGift without reloading the list.
		/// </summary>
		int	giftCnt;

		public GameObject   btnAnimal;
		/// <summary>
		/// ぐらこんハウスボタン
		/// </summary>
		public GameObject		btnHome;

		/// <summary>
		/// ポップアップ
		/// </summary>
		public GameObject	popupWinAnimal;
		public UISprite		spriteModalPopAnimal;
		public TweenAlpha	tweenAlphaModalPopAnimal;
		public TweenScale	tweenScalePopAnimal;
		public TweenAlpha	tweenAlphaPopAnimal;

		/// <summary>
		/// ポップアップの中身
		/// </summary>
		public UI2DSprite		spriteDispAnimal;
		public UISprite			spriteJemAnimal;
		public UILabel			labelItemNameAnimal;


		/// <summary>
		/// ぐらこん状態リセット時の状態
		/// </summary>
		private bool				waterActive = false;
		/// <summary>
		/// 採掘状態リセット時の状態
		/// </summary>
		private bool				digActive = false;
		/// <summary>
		/// ぐらハウス表示フラグ 0:ぐらこん家 1:無人島
		/// </summary>
		private int				gardenFlag;

		/// <summary>
		/// 吹き出し
		/// </summary>
		public GameObject balloon;
		public UISprite balloonUp;
		public UISprite balloonDown;
		/// <summary>
		/// Resized to fit the text by SetBalloonText before each line is shown.
		/// </summary>
		public UILabel labelBalloon;
		/// <summary>
		/// 吹き出しアニメーション用
		/// </summary>
		public TweenPosition tweenPositionUp;
		public TweenPosition tweenPositionDown;
		public TweenAlpha tweenAlphaUp;
		public TweenAlpha tweenAlphaDown;

		/// <summary>
		/// 吹き出し制御
		/// </summary>
		private EventDelegate delegateStartBallonTween;
		/// <summary>
		/// Each delegate is created once in Start, so the same instance can be added to and removed
		/// from tweenAlphaUp.onFinished. Swapping these delegates changes what the end of the
		/// balloon fade triggers next.
		/// </summary>
		private EventDelegate delegateReverseBallonTween;
		private EventDelegate delegateReverseBallonTweenAnimal;
		private EventDelegate delegateFinishBallonTweenAnimal;

		/// <summary>
		/// NPCのセリフのQueue
		/// </summary>
		private Queue<string> npcSpeechQueue;
		/// <summary>
		/// Holds the last sort group of the current speech list. StartBallonTween reshuffles it to
		/// refill the queue once the queue runs dry.
		/// </summary>
		private string[] tmpSpeechList;

		/// <summary>
		/// ジェムバー
		/// </summary>
		public Common.GemBar gemBar;

		/// <summary>
		/// ロード中のステータス。0:初期表示 1:動物リスト表示 2:動物の島 3:島に戻る
		/// </summary>
		private int loadStatus;

		// 動物リストのヘルプ画面用
		public GameObject panelAnimalHelp;
		
		/// <summary>
		/// Found by name in Start. It is shown only on the island of an animal whose role is the
		/// omikuji box.
		/// </summary>
		private UIButton omikujiBox;	//おみくじ箱

		private void Start()
		{
			// Serves as the countdown base for the first harvest timer until a harvest reply
			// resets it.
			startTime = System.DateTime.Now;

			// The loading rings sit under the modal, so they appear whenever the modal is enabled.
			NGUITools.AddChild ( modal, Resources.Load(GardenDefine.NAME_PREFAB_LOADING_RINGS) as GameObject);
			npcSpeechQueue = new Queue<string> ();
			menuManager = Common.MenuManager.Show(panelUI.transform);

			menuManager.CreateMenu ();
			
			// Starts on the home garden. SetAnimalIsland and AvatarIsland switch this flag when
			// moving to and from an island.
			gardenFlag=GardenDefine.NUM_GARDEN_FLAG_AVATAR;

			// The player's own room and a visited room each have separate day and night music
			// tracks.
			if(Common.StaticManager.roomIsMyRoom){
				Common.BgmManager.Instance.Play(Common.StaticManager.IsNight ? GardenDefine.NUM_BGM_HOME_NIGHT : GardenDefine.NUM_BGM_HOME);
			}else{
				Common.BgmManager.Instance.Play(Common.StaticManager.IsNight ? GardenDefine.NUM_BGM_OTHER_NIGHT : GardenDefine.NUM_BGM_OTHER);
			}


			if ( Common.StaticManager.IsNight)
			{
				spriteSkyDay.SetActive(false);
				spriteSkyNight.SetActive(true);
				spriteHome.spriteName = GardenDefine.NAME_SPRITE_BG_NIGHT;
				spriteIsland.spriteName = GardenDefine.NAME_SPRITE_ISLAND_NIGHT;

				// Star tweens only get finish handlers at night, where CompTweenStar keeps them
				// twinkling indefinitely.
				TweenAlpha[] tas = new TweenAlpha[]{ tweenStar0
					, tweenStar1, tweenStar2, tweenStar3, tweenStar4
					, tweenStar5, tweenStar6, tweenStar7, tweenStar8, tweenStar9} ;
				for ( int i = 0; i < tas.Length; i++ )
				{
					// The handler is bound by method name, and its first parameter is set to the
					// tween itself. Each finish callback therefore receives the exact tween that
					// ended.
					var tes = new EventDelegate(this, GardenDefine.NAME_METHOD_COMPLETE_TWEEN_STAR);
					var p = tes.parameters[0];
					p.obj = tas[ i ];
					tas[ i ].onFinished.Add(tes);
				}
			}
			else
			{
				spriteSkyDay.SetActive(true);
				spriteSkyNight.SetActive(false);
				spriteHome.spriteName = GardenDefine.NAME_SPRITE_BG;

				spriteIsland.spriteName = GardenDefine.NAME_SPRITE_ISLAND;
			}

			sumDeltaTime = GardenDefine.VALUE_SUM_DELTA_TIME_DEFAULT;

			// Input starts enabled and no avatar motion is pending, so the first tap is accepted
			// and popups open without waiting.
			tweenAble = true;
			motionFinish = true;

			digActive = false;

			this.delegateStartBallonTween = new EventDelegate( new EventDelegate.Callback(this.StartBallonTween2) );
			this.delegateReverseBallonTween = new EventDelegate( new EventDelegate.Callback(this.ReverseBallonTween) );
			this.delegateReverseBallonTweenAnimal = new EventDelegate( new EventDelegate.Callback( this.ReverseBallonTweenAnimal ) );
			this.delegateFinishBallonTweenAnimal = new EventDelegate( new EventDelegate.Callback( this.OpenPopAnimal ) );

			/// TweenPositionを行うオブジェクトの設定
			hashtableNPC = GardenDefine.GetHashMoveToNPC(avatarObject, base.gameObject, GardenDefine.NAME_METHOD_COMPLETE_TWEEN_NPC);
			// Each table makes iTween move avatarObject and then call the named method on this
			// gameObject when the walk ends. The callers fill in the time entry before each move.
			hashtableWater = GardenDefine.GetHashMoveToWatter(avatarObject, base.gameObject, GardenDefine.NAME_METHOD_COMPLETE_TWEEN_WATER);
			hashtableDig = GardenDefine.GetHashMoveToEventMembersCount(avatarObject, base.gameObject, GardenDefine.NAME_METHOD_COMPLETE_TWEEN_CROP);
			hashtableDig2 = GardenDefine.GetHashMoveToEventSynthesis(avatarObject, base.gameObject, GardenDefine.NAME_METHOD_COMPLETE_TWEEN_CROP_PURCHASE);
			hashtableHome = GardenDefine.GetHashMoveToHome(avatarObject, base.gameObject,GardenDefine.NAME_METHOD_COMPLETE_TWEEN_HOME);

			this.animalContentsDic = new Dictionary<string, AnimalContents > ();
			// Initial loadStatus value, which decides how GetAnimalSprite finishes the first load.
			this.loadStatus = GardenDefine.NUM_LOAD_STATUS_DEFAULT;


			/// ロード開始
			EventGetList ();
			
			// Looked up after the load has started. Its click handler fades out and opens the
			// omikuji scene.
			omikujiBox = base.GetScript<UIButton>(GardenDefine.NAME_BUTTON_OMIKUJI_BOX);
			omikujiBox.normalSprite = Common.StaticManager.IsNight ? "bt_omikuji_night" : "bt_omikuji_day";

			EventDelegate.Add(omikujiBox.onClick, OnClickOmikujiBox);
			
		} // Start ()

		#region load
		/// <summary>
		/// イベントビンゴ情報アクセス
		/// </summary>
		public void EventGetList ()
		{
			// Starts the load chain. The payload is encrypted and sent in the single form field
			// crypt, like every request in this class, and the reply is handled by
			// EventGetListDone.
			Common.WWWClient www = new Common.WWWClient (this, Common.StaticManager.URL_EVENT_GET_LIST, false);
			// 送信内容格納
			Data.EventGetListSend	sendData = new Data.EventGetListSend ();
			sendData.from = GardenDefine.VALUE_EVENT_GET_LIST_FROM;
			sendData.count = GardenDefine.VALUE_EVENT_GET_LIST_COUNT;
			www.AddData ("crypt", Common.WWWEncryption.EncryptWWW(sendData));
			www.OnDone = EventGetListDone;
			www.Request ();
		} // EventGetList()
		/// <summary>
		/// ビンゴ情報アクセス完了チェック
		/// </summary>
		/// <param name="www">www.</param>
		public void EventGetListDone (WWW www)
		{
			// 受信内容格納
			Data.EventGetListReceive receiveData = Common.WWWEncryption.DecryptWWW<Data.EventGetListReceive> (www.text);
			// Any failure status leaves the chain and goes through GoToTitle, so no further steps
			// run.
			if (receiveData.result == Common.StaticManager.WWW_STATUS_SUCCESS)
			{
				// Starts from the not-running marker. The first entry with event_status 1 wins, so
				// if two events are running only the earlier one in the list is used.
				eventId = GardenDefine.ID_EVENT_NOT_IN_SESSION;

				for ( int i = 0; i < receiveData.event_list.Length; i++ )
				{
					if ( receiveData.event_list[ i ].event_status == 1 )
					{
						eventId = receiveData.event_list[ i ].event_id;
						eventType = receiveData.event_list[ i ].event_type;
						eventBundleVersion = receiveData.event_list [i].bundle_version;
						break;
					}
				}

				// When no event is running, the event visuals are reset and the chain skips
				// straight to UserGet. This bypasses the event art, event garden and garden
				// requests, so the water stays hidden and eventNpcData stays null.
				if ( eventId == GardenDefine.ID_EVENT_NOT_IN_SESSION )
				{
					/// 開催イベント無し（開催しているイベントが無い）
					/// 水辺
					water.SetActive ( false );
					this.waterActive = false;

					// 毎日変わるうら無人島
					this.spriteIsland.gameObject.SetActive( true );
					this.spriteIsland2D.gameObject.SetActive( false );
					

					if( Common.StaticManager.IsNight )
					{
						defTree.spriteName = GardenDefine.NAME_SPRITE_TREE_NIGHT;
					}
					else
					{
						defTree.spriteName = GardenDefine.NAME_SPRITE_TREE;
					}
					
					/// デフォルトの木を表示
					defTree.gameObject.SetActive ( true );
					eventTree.gameObject.SetActive ( false );

					/// キラ
					spriteDig = null;
					sprite2DDig.gameObject.SetActive(false);
					digActive = false;
					
					sprite2DNPC.gameObject.SetActive ( false );
					spriteNPC = null;

					/// ぐらこんのユーザー情報を取得する。
					UserGet ();
				}
				else
				{
					///イベント開催中
					defTree.gameObject.SetActive ( false );
					eventTree.gameObject.SetActive ( true );
					
					// Gacha events need no crop list, so they go straight to art loading. Other
					// event types first fetch their crop list in EventGetDone.
					if ( eventType == 1 )
					{
						/// ガチャ
						StartCoroutine ( GetEventObject ( eventId, (int)eventBundleVersion )  );
					}
					else
					{
						/// ハルヴェスト
						/// シーズンメンバーのアイコン取得
						Common.WWWClient www2 = new Common.WWWClient (this, Common.StaticManager.URL_EVENT_GET, false);
						// 送信内容格納
						Data.EventGetSend	sendData = new Data.EventGetSend ();
						sendData.event_id = eventId;
						www2.AddData ("crypt", Common.WWWEncryption.EncryptWWW(sendData));
						www2.OnDone = EventGetDone;
						www2.Request ();
					}
				}
			}
			else 
			{
				GoToTitle (receiveData.result, receiveData.message);
			}
		} // EventGetListDone()

		/// アニマルメンバーのアイコン取得
		public void EventGetDone (WWW www)
		{
			Data.EventGetReceive receiveData = Common.WWWEncryption.DecryptWWW<Data.EventGetReceive> (www.text);
			if (receiveData.result == Common.StaticManager.WWW_STATUS_SUCCESS)
			{
				// The crop list is stored before GetEventObject runs, because the crop sprites are
				// loaded from the same bundle by id.
				eventCropData = receiveData.event_data.event_crop_list;
				Debug.Log ( "eventCropData:" + eventCropData);
				
				StartCoroutine ( GetEventObject ( eventId, (int)eventBundleVersion )  );
				
			}
			else 
			{
				GoToTitle (receiveData.result, receiveData.message);
			}
		} // EventGetDone()
		/// <summary>
		/// Loads the event's tree bundle, then its title bundle, and then continues the chain with
		/// EventGetGarden. It continues whether or not either download failed; a failed download is
		/// only logged.
		/// </summary>
		private IEnumerator GetEventObject ( string id, int version  )
		{
			// Caching must be ready before LoadFromCacheOrDownload is called, so the coroutine
			// waits one frame at a time.
			while ( !Caching.ready )
			{
				yield return null;
			}
			// The path is built from the version and id. For example, version 3 and id abc give
			// event/v3/tree_abc. The same version is the cache key, so a new version forces a
			// download.
			using (WWW www = WWW.LoadFromCacheOrDownload ( Common.StaticManager.bundleURL + "event/v" + version + "/tree_" + id, version ))
			{
				yield return www;
				if(www.error == null) {
					Texture2D tex;

					AssetBundle assetBundle = www.assetBundle;

					if ( Common.StaticManager.IsNight )
					{
						tex = (assetBundle.LoadAsset ( "tree_" + id + "_night" )) as Texture2D;
					}
					else
					{
						tex = (assetBundle.LoadAsset ( "tree_" + id + "_day" )) as Texture2D;
					}
					// Every sprite here uses the whole texture with the shared centre pivot and 1
					// pixel per unit, and MakePixelPerfect then sizes the widget to the texture.
					Rect rect = new Rect (0, 0, tex.width, tex.height);
					
					tex.filterMode = FilterMode.Bilinear;
					eventTree.sprite2D = Sprite.Create (tex, rect, GardenDefine.POS_SPRITE_PIVOT_CENTER, 1.0f, 1u, SpriteMeshType.FullRect);
					eventTree.MakePixelPerfect();
					eventTree.depth = 3;
					
					// Copying the default tree's pivot and position places the event tree exactly
					// where the hidden default tree stood.
					eventTree.pivot = defTree.pivot;
					eventTree.transform.localPosition = defTree.transform.localPosition;

					// Only the day asset name is checked for island art. When it is present, the
					// night asset is loaded at night without a check of its own.
					if ( assetBundle.Contains ( "island_" + id + "_day" ) )
					{
						if ( Common.StaticManager.IsNight )
						{
							tex = (assetBundle.LoadAsset ( "island_" + id + "_night" )) as Texture2D;
						}
						else
						{
							tex = (assetBundle.LoadAsset ( "island_" + id + "_day" )) as Texture2D;
						}

						rect = new Rect (0, 0, tex.width, tex.height);
						
						tex.filterMode = FilterMode.Bilinear;
						spriteIsland2D.sprite2D = Sprite.Create (tex, rect, GardenDefine.POS_SPRITE_PIVOT_CENTER, 1.0f, 1u, SpriteMeshType.FullRect);
						spriteIsland2D.MakePixelPerfect();
						spriteIsland2D.depth = 2;

						spriteIsland.gameObject.SetActive(false);
						spriteIsland2D.gameObject.SetActive(true);
					}
					else
					{
						spriteIsland.gameObject.SetActive(true);
						spriteIsland2D.gameObject.SetActive(false);
					}


					// Only harvest events (type 2) carry crop, purchase-balloon and timer-balloon
					// art in this bundle.
					if( eventType == 2 )
					{
						eventCropTex = new Dictionary<string, Sprite> ();
						for ( int i = 0; i < eventCropData.Length; i++ )
						{
							/// 苗
							tex = (assetBundle.LoadAsset ( "crop_" + eventCropData[ i ].event_crop_id + "_disp" )) as Texture2D;
							Debug.Log ( "tex3(assetName):crop_" + eventCropData[ i ].event_crop_id + "_disp" );
							Debug.Log ( "tex3:" + tex );
							rect = new Rect (0, 0, tex.width, tex.height);
							tex.filterMode = FilterMode.Bilinear;	
							// Entries are keyed by crop id, so a crop id listed twice makes
							// Dictionary.Add throw.
							eventCropTex.Add ( eventCropData[ i ].event_crop_id, Sprite.Create(tex, rect, GardenDefine.POS_SPRITE_PIVOT_CENTER, 1.0f, 1u, SpriteMeshType.FullRect) );
						}
						
						/// 吹き出し
						tex = (assetBundle.LoadAsset ( "balloon_" + eventId )) as Texture2D;
						rect = new Rect (0, 0, tex.width, tex.height);
						
						tex.filterMode = FilterMode.Bilinear;
						btnPurchase.sprite2D = Sprite.Create (tex, rect, GardenDefine.POS_SPRITE_PIVOT_CENTER, 1.0f, 1u, SpriteMeshType.FullRect);
						btnPurchase.MakePixelPerfect();
						
						/// 吹き出し時間
						tex = (assetBundle.LoadAsset ( "balloon_time_" + eventId )) as Texture2D;
						rect = new Rect (0, 0, tex.width, tex.height);
						
						tex.filterMode = FilterMode.Bilinear;
						// Depth 10 keeps the timer balloon above the island (2), the tree (3) and
						// the sparkle marker (4).
						spriteTime.depth = 10;
						spriteTime.sprite2D = Sprite.Create (tex, rect, GardenDefine.POS_SPRITE_PIVOT_CENTER, 1.0f, 1u, SpriteMeshType.FullRect);
						spriteTime.MakePixelPerfect();
					}
					// Unload(false) frees the bundle but keeps the textures already loaded from
					// it, which the new sprites still use.
					assetBundle.Unload(false);
				}
				else{
					Debug.Log(www.error);
				}
			}

			using (WWW www = WWW.LoadFromCacheOrDownload ( Common.StaticManager.bundleURL + "event/v" + version + "/event_title_" + id, version ))
			{
				yield return www;
				if(www.error == null) {
					Texture2D tex;

					AssetBundle assetBundle = www.assetBundle;
					
					/// タイトル
					tex = (assetBundle.LoadAsset ( "event_title_" + id )) as Texture2D;
					Rect rect = new Rect (0, 0, tex.width, tex.height);
					
					tex.filterMode = FilterMode.Bilinear;
					// The title goes to whichever popup this event type uses: the prize popup for
					// gacha, the harvest popup otherwise.
					if( eventType == 1 )
					{
						/// ガチャの時のポップアップタイトル
						spriteTitle.sprite2D = Sprite.Create (tex, rect, GardenDefine.POS_SPRITE_PIVOT_CENTER, 1.0f, 1u, SpriteMeshType.FullRect);
						spriteTitle.MakePixelPerfect();
						spriteTitle.depth = 3;
					}
					else
					{
						/// ハルヴェストの時のポップアップタイトル
						eventPopup2.spriteTitle.sprite2D = Sprite.Create (tex, rect, GardenDefine.POS_SPRITE_PIVOT_CENTER, 1.0f, 1u, SpriteMeshType.FullRect);
						eventPopup2.spriteTitle.MakePixelPerfect();
						eventPopup2.spriteTitle.depth = 3;
					}
					assetBundle.Unload(false);
				}
				else{
					Debug.Log(www.error);
				}
			}
			EventGetGarden ();


		} // GetEventObject


		/// <summary>
		/// イベント情報取得
		/// </summary>
		public void EventGetGarden ()
		{
			// Fetches the garden state for the current event. EventGetGardenDone stores it and
			// moves on to GardenGet.
			Common.WWWClient www = new Common.WWWClient (this, Common.StaticManager.URL_EVENT_GET_GARDEN, false);
			// 送信内容格納
			Data.EventGetGardenSend	sendData = new Data.EventGetGardenSend ();
			sendData.event_id = eventId;
			www.AddData ("crypt", Common.WWWEncryption.EncryptWWW(sendData));
			www.OnDone = EventGetGardenDone;
			www.Request ();
		} // EventGetGarden()
		/// <summary>
		/// イベント情報取得完了チェック
		/// </summary>
		/// <param name="www">www.</param>
		public void EventGetGardenDone (WWW www)
		{
			// 受信内容格納
			Data.EventGetGardenReceive receiveData = Common.WWWEncryption.DecryptWWW<Data.EventGetGardenReceive> (www.text);
			if (receiveData.result == Common.StaticManager.WWW_STATUS_SUCCESS)
			{
				remainCount = receiveData.remain_count;
				
				if ( eventType == 1 )
				{
					/// ガチャ
					if ( Common.StaticManager.userID == Common.StaticManager.roomUserId && remainCount > 0)
					{
						/// カーソル表示
						CreateDigPoint ();
						digActive = true;
					}
					else
					{
						spriteDig = null;
						sprite2DDig.gameObject.SetActive(false);
						digActive = false;
						
					}
				}
				else
				{
					/// ハルヴェスト
					/// キラ表示
					if ( Common.StaticManager.userID == Common.StaticManager.roomUserId )
					{
						paidHarvestPrice = receiveData.paid_harvest_price;
						
						CreateDigPoint ();
						
						// A zero wait means a harvest is available now, so the saved next-harvest
						// time is cleared. Otherwise the wait is kept for Update's countdown and
						// saved as an absolute time.
						if ( receiveData.second_to_harvest == 0 )
						{
							/// 採掘可能
							/// カーソル表示
							this.secondToHarvest = 0;
							SetDigStatus (true);

							this._ClearNextHarvestTime();
						}
						else
						{
							/// 採掘不可
							/// カーソル非表示
							startTime = System.DateTime.Now;
							this.secondToHarvest = (float)receiveData.second_to_harvest;
							SetDigStatus (false);	//採掘ボタンが隠されてるUI部分
							
							this._SaveNextHarvestTime(receiveData.second_to_harvest);
						}
					}
					else
					{
						spriteDig = null;
						sprite2DDig.gameObject.SetActive(false);
						digActive = false;
					}
				}

				// A non-null npc_data makes UserGetDone show this event animal at home before the
				// animal list loads.
				eventNpcData = receiveData.npc_data;

				/// ぐらこんのデータを取得する。
				GardenGet ();
			}
			else 
			{
				GoToTitle (receiveData.result, receiveData.message);
			}
		} // EventGetGardenDone()


		/// <summary>
		/// 採掘カーソル
		/// </summary>
		private void CreateDigPoint ()
		{
			// Builds the ten sparkle frames from Resources, named with the path prefix plus 0 to
			// 9. Update cycles through them while digActive is true.
			spriteDig = new Sprite[10];
			for ( int i = 0; i < 10; i++ )
			{
				Texture2D tex = (Resources.Load ( GardenDefine.NAME_FILE_PASS_GARDEN_KIRA + i )) as Texture2D;
				Rect rect = new Rect (0, 0, tex.width, tex.height);
				tex.filterMode = FilterMode.Bilinear;
				spriteDig[ i ] = Sprite.Create(tex, rect, GardenDefine.POS_SPRITE_PIVOT_CENTER, 1.0f, 1u, SpriteMeshType.FullRect);
			}
			
			sprite2DDig.sprite2D = spriteDig [ 0 ];
			sprite2DDig.MakePixelPerfect();
			sprite2DDig.depth = 4;

			// Harvest events move the marker onto the crop tree. Gacha events keep its position
			// from the scene.
			if ( eventType == 2 )
			{
				/// ハルヴェストの時の採掘ポイントの座標設定
				TransformExtension.SetLocalPositionXY( sprite2DDig.transform, GardenDefine.POS_EFFECT_CROP_TREE_X, GardenDefine.POS_EFFECT_CROP_TREE_Y );
			}
		} // CreateDigPoint()
		/// <summary>
		/// ぐらこん情報とが取得結果によって、表示状態変更
		/// </summary>
		/// <param name="f">If set to <c>true</c> f.</param>
		private void SetDigStatus (bool f)
		{
			// Switches between the ready state (sparkle shown, timer and purchase balloon hidden)
			// and the waiting state (the reverse). digActive follows the sparkle, so Update knows
			// whether to animate frames or run the countdown.
			if ( Common.StaticManager.userID == Common.StaticManager.roomUserId )
			{
				if ( f )
				{
					//						カーソル
					digActive = true;
					this.spriteTime.gameObject.SetActive ( false );
					this.sprite2DDig.gameObject.SetActive(true);
					this.btnPurchase.gameObject.SetActive ( false );
				}
				else
				{
					//						時間表示
					digActive = false;
					this.spriteTime.gameObject.SetActive ( true );
					this.sprite2DDig.gameObject.SetActive(false);
					this.btnPurchase.gameObject.SetActive ( true );
				}
			}
			else
			{
				//　他人の家のときは表示しない
				digActive = false;
				this.spriteTime.gameObject.SetActive ( false );
				this.sprite2DDig.gameObject.SetActive(false);
				this.btnPurchase.gameObject.SetActive ( false );
			}
		} // SetDigStatus()

		/// <summary>
		/// ぐらこん情報アクセス
		/// </summary>
		private void GardenGet ()
		{
			Common.WWWClient www = new Common.WWWClient (this, Common.StaticManager.URL_GARDEN_GET, false);
			// 送信内容格納
			Data.GardenGetSend	sendData = new Data.GardenGetSend ();
			// Requests the visited room's garden, not the player's own.
			sendData.user_id = Common.StaticManager.roomUserId;
			www.AddData ("crypt", Common.WWWEncryption.EncryptWWW(sendData));
			www.OnDone = GardenGetDone;
			www.Request ();
		} // GardenGet()
		/// <summary>
		/// ぐらこん情報アクセス完了チェック
		/// </summary>
		/// <param name="www">www.</param>
		public void GardenGetDone (WWW www)
		{
			// 受信内容格納
			Data.GardenGetReceive receiveData = Common.WWWEncryption.DecryptWWW<Data.GardenGetReceive> (www.text);
			if (receiveData.result == Common.StaticManager.WWW_STATUS_SUCCESS) 
			{
				/// 水辺
				if ( receiveData.water_flag == 0)
				{
					/// 「水」を表示
					water.SetActive ( true );
					this.waterActive = true;
				}
				else
				{
					/// 「水」を非表示
					water.SetActive ( false );
					this.waterActive = false;
				}
				
				/// ユーザー情報アクセス
				UserGet ();
			}
			else 
			{
				GoToTitle (receiveData.result, receiveData.message);
			}
		} // GardenGetDone()

		/// <summary>
		/// アニマリスト情報アクセス
		/// </summary>
		private void NpcGetList ()
		{
			// Requests the animal list. The reply creates or refreshes the rows and then loads
			// their images.
			Common.WWWClient www = new Common.WWWClient (this, Common.StaticManager.URL_NPC_GET_LIST, false);
			// 送信内容格納
			Data.NpcGetListSend	sendData = new Data.NpcGetListSend ();
			www.AddData ("crypt", Common.WWWEncryption.EncryptWWW(sendData));
			www.OnDone = NpcGetListDone;
			www.Request ();
		} // NpcGetList()
		/// <summary>
		/// アニマリスト情報アクセス完了チェック
		/// </summary>
		/// <param name="www">www.</param>
		public void NpcGetListDone (WWW www)
		{
			// 受信内容格納
			Data.NpcGetListReceive receiveData = Common.WWWEncryption.DecryptWWW<Data.NpcGetListReceive> (www.text);
			if (receiveData.result == Common.StaticManager.WWW_STATUS_SUCCESS) 
			{
				bool existGift = false;
				//新動物のプレゼント数を初期化
				this.giftCnt = 0;

				//初めての連続ではない場合は更新していく
				for ( int i = 0; i < receiveData.npc_list.Length; i++ )
				{
					// Rows are cached by npc_id, so reopening the list reuses existing rows and
					// only adds new animals. Rows of animals missing from a newer list are kept.
					if ( !this.animalContentsDic.ContainsKey( receiveData.npc_list[ i ].npc_id ) )
					{
						var item = NGUITools.AddChild( this.gridAnimal.gameObject, this.animalContents.gameObject );
						this.animalContentsDic.Add( receiveData.npc_list[ i ].npc_id, item.GetComponent<AnimalContents>() );
						this.animalContentsDic[ receiveData.npc_list[ i ].npc_id ].garden = this;
					}
					// Renaming each row with its list index, for example prefix+0 and prefix+1,
					// keeps the row names in the server's order.
					this.animalContentsDic[ receiveData.npc_list[ i ].npc_id ].gameObject.name = GardenDefine.NAME_LIST_ITEM_ANIMAL_CONTENTS + i;
					this.animalContentsDic[ receiveData.npc_list[ i ].npc_id ].InitData( receiveData.npc_list[ i ] );
					// levelup_flag 1 marks a waiting reward. The red gift mark shows if any animal
					// in the list has one.
					if ( receiveData.npc_list[ i ].levelup_flag == 1 )
					{
						existGift = true;
						this.giftCnt++;
					}
				}
				this.spriteGift.SetActive ( existGift );

				StartCoroutine ( this.GetAnimalSprite() );
					
			}
			else 
			{
				GoToTitle (receiveData.result, receiveData.message);
			}
		} // NpcGetListDone()


		/// <summary>
		/// Downloads a display image only for rows that have none yet, then lays out the grid,
		/// resets the scroll and finishes according to loadStatus.
		/// </summary>
		private IEnumerator GetAnimalSprite()
		{
			while (!Caching.ready )
			{
				yield return null;
			}

			foreach ( KeyValuePair <string, AnimalContents> kv in this.animalContentsDic )
			{
				if ( kv.Value.spriteNPC.sprite2D == null )
				{
					// The path and cache version come from the row's NPC data. For example,
					// version 2, id 10 and branch 1 give npc/v2/npc_10_1_disp.
					using (WWW wwwBundle = WWW.LoadFromCacheOrDownload (Common.StaticManager.bundleURL + "npc/v" + kv.Value.GetNpcData.bundle_version + "/npc_" + kv.Value.GetNpcData.npc_id + "_" + kv.Value.GetNpcData.npc_branch_id + "_disp", (int)kv.Value.GetNpcData.bundle_version))
					{
						yield return wwwBundle;
						if(wwwBundle.error == null) {
							
							AssetBundle assetBundle = wwwBundle.assetBundle;
							Texture2D tex = (assetBundle.LoadAsset ( "npc_" + kv.Value.GetNpcData.npc_id + "_" + kv.Value.GetNpcData.npc_branch_id + "_disp.pvr")) as Texture2D;
							Rect rect = new Rect (0, 0, tex.width, tex.height);
							
							tex.filterMode = FilterMode.Bilinear;
							kv.Value.spriteNPC.sprite2D = Sprite.Create(tex, rect,GardenDefine.POS_SPRITE_PIVOT_CENTER, 1.0f, 1u, SpriteMeshType.FullRect);
							
							assetBundle.Unload(false);
						}
						else{
							Debug.Log(wwwBundle.error);
						}
					}
				}
			}
			gridAnimal.Reposition ();
			uiScrollViewAnimal.ResetPosition ();

			///画面更新後ロード終了
			switch ( loadStatus )
			{
			// The finishing step depends on loadStatus. Status 0 ends the first load, status 1
			// opens the list once its images are ready, and status 3 restores the home garden
			// after an island visit, waiting one frame before the fade-out. Any other status does
			// nothing more.
			case 0: // initのみ
				Common.LoadingManager.Instance.FadeOut();
				break;
			case 1:  // 動物リスト起動時
				this.panelAnimal.SetActive ( true );
				DisableModal();
				break;
			case 3: //ところからの遷移
				SetAvatarIslandPosition ();
				this.panelAnimal.SetActive ( false );
				/// ActiveViewの設定が終わるタイミングをwaitで指定
				yield return new WaitForEndOfFrame();
				Common.LoadingManager.Instance.FadeOut();
				break;

			default: //Noting
				break;
			}
		
		} // GetAnimalSprite()
		/// <summary>
		/// ユーザ情報取得
		/// </summary>
		public void UserGet ()
		{
			Common.WWWClient www = new Common.WWWClient (this, Common.StaticManager.URL_USER_GET, false);
			// 送信内容格納
			
			Data.UserGetSend	sendData = new Data.UserGetSend ();
			// Loads the room owner's data, so the name bar shows whose garden this is.
			sendData.user_id = Common.StaticManager.roomUserId;
			www.AddData ("crypt", Common.WWWEncryption.EncryptWWW(sendData));
			www.OnDone = UserGetDone;
			www.Request ();
		} // UserGet()
		/// <summary>
		/// ユーザ情報取得完了チェック
		/// </summary>
		/// <param name="www">www.</param>
		public void UserGetDone (WWW www)
		{
			// 受信内容格納
			Data.UserGetReceive receiveData = Common.WWWEncryption.DecryptWWW<Data.UserGetReceive> (www.text);
			if (receiveData.result == Common.StaticManager.WWW_STATUS_SUCCESS)
			{
				// おみくじボタンの表示

				bool isOmikujiBoxShow = receiveData.user_data.omikuji_flag == (uint)UserFlag0.Omikuji.NOT_USE && receiveData.user_data.self_flag == (uint)UserFlag1.Self.SELF;				
				this.GetScript<UISprite>( "OmikujiIcon" ).gameObject.SetActive( isOmikujiBoxShow );

				//名前の表示
				labelName.text = tmpName = receiveData.user_data.name;
				// Initialises the avatar with the player's own id, not roomUserId.
				smileAvatarManager.InitSmileAvatar(( (int)Common.StaticManager.userID), 1,  4 );//モーション待機1

				// The rest of the load waits until the avatar has loaded. With no event animal it
				// goes straight to the animal list. Otherwise the event animal is placed at its
				// home spot, scaled like the avatar and loaded by NpcLoad, which then continues to
				// NpcGetList.
				smileAvatarManager.AvatarLoadComp = () =>
				{
					if (eventNpcData == null)
					{
						NpcGetList ();
					}
					else
					{
						// NPC読み込み
						sprite2DNPC.pivot = UIWidget.Pivot.Bottom;
						sprite2DNPC.gameObject.transform.localPosition = GardenDefine.POS_ANIMAL_HOME;
						sprite2DNPC.gameObject.transform.localScale = avatarObject.transform.localScale;
						StartCoroutine ( NpcLoad ( eventNpcData ) );
					}
				};
			}
			else 
			{
				GoToTitle (receiveData.result, receiveData.message);
			}
		} // UserGetDone()
		/// <summary>
		/// コードでお家に表示する動物と指定広場を引継ぐアニメーション
		/// </summary>
		/// <returns>The load.</returns>
		/// <param name="npcData">Npc data.</param>
		private IEnumerator NpcLoad (Data.NpcData npcData)
		{
			while (!Caching.ready )
			{
				yield return null;
			}


			// The version is part of the path, and the cache version passed is always 0.
			string	path = Common.StaticManager.bundleURL + "npc/v" + npcData.bundle_version + "/npc_" + npcData.npc_id + "_" + npcData.npc_branch_id ;
			using (WWW www = WWW.LoadFromCacheOrDownload ( path , 0 ))
			{
				yield return www;
				if (www.error == null)
				{
					// ABの内容読込
					AssetBundle assetBundle = www.assetBundle;
					// The frame array is sized to the asset count, and each asset goes into the
					// slot named by the fourth underscore-separated part of its file name. For
					// example, .../npc_10_1_3.pvr splits into npc, 10, 1, 3 and fills slot 3.
					// Frames must therefore be numbered 0 to count-1.
					spriteNPC = new Sprite[ assetBundle.GetAllAssetNames().Length ];
					foreach ( string assetName in  assetBundle.GetAllAssetNames ( ) )
					{
						string getAssetsName = assetName.Substring ( assetName.LastIndexOf( "/" ) + 1, assetName.Length - assetName.LastIndexOf(  "/"  ) - 1 );

						string[] getAssetsNameParts = getAssetsName.Replace ( ".pvr", string.Empty ).Split ( new char[] { '_' } );
						Texture2D tex = (assetBundle.LoadAsset ( assetName)) as Texture2D;
						Rect rect = new Rect (0, 0, tex.width, tex.height);
						
						tex.filterMode = FilterMode.Bilinear;
						spriteNPC[ int.Parse(getAssetsNameParts [ 3 ]) ] = Sprite.Create (tex, rect, GardenDefine.POS_SPRITE_PIVOT_CENTER, 1.0f, 1u, SpriteMeshType.FullRect);
					}
					
					sprite2DNPC.gameObject.SetActive ( true );
					sprite2DNPC.sprite2D = spriteNPC[0];
					sprite2DNPC.MakePixelPerfect();
					TransformExtension.SetLocalScaleXY( sprite2DNPC.gameObject.transform, 0.7f, 0.7f );

					assetBundle.Unload(false);
				}
				else{
					// A failed animal download is treated as fatal and sends the player to the
					// error popup and then the title screen.
					GoToTitle ( 2u, "エラーが発生しました。\nタイトル画面に戻ります。");
				}
			}
			// On an animal's island (status 2), the coroutine waits a frame and then either
			// collects a pending reward or fetches the animal's speech. Every other status goes on
			// to the animal list.
			if( loadStatus == 2 )
			{
				yield return new WaitForEndOfFrame();
				if ( tmpNpcData.levelup_flag == 1 )
				{
					NpcRewardReceiveExecute();
				}
				else
				{
					NpcGet();
				}
				
			}
			else
			{
				NpcGetList();
			}
		} // NpcLoad()

		#endregion

		#region 動物リスト
		public void OpenAnimal()
		{
			// The modal covers the screen while the list reloads. GetAnimalSprite, under status 1,
			// then opens the panel and removes the modal.
			EnableModal();
			loadStatus = 1;
			NpcGetList ();
			
			// The help panel appears only the first time, tracked by a PlayerPrefs key that is set
			// as soon as it is shown.
			if( PlayerPrefs.HasKey ( GardenDefine.PPKEY_TUTORIAL_CHECK_ANIMAL_LIST ) )
			{
				// 「大切な動物」ヘルプ確認済み
			}
			else
			{
				// アニマルのヘルプを出す処理
				this.panelAnimalHelp.SetActive ( true );
				PlayerPrefs.SetInt( GardenDefine.PPKEY_TUTORIAL_CHECK_ANIMAL_LIST, 1);
			}
			commonBtnSE.Play();
		}
		public void CloseAnimal()
		{
			panelAnimal.SetActive ( false );
			
			// panelUI is hidden while on an animal's island, so its visibility tells which status
			// to fall back to.
			if ( this.panelUI.activeSelf )
			{
				loadStatus = GardenDefine.NUM_LOAD_STATUS_DEFAULT;
			}
			else
			{
				loadStatus = GardenDefine.NUM_LOAD_STATUS_ANIMAL_ISLAND;
			}
			commonBtnSE.Play();
		}
		
		
		public void AnimalHelp()
		{
			panelAnimalHelp.SetActive ( true );
		}
		public void CloseAnimalHelp()
		{
			panelAnimalHelp.SetActive ( false );
		}
		
		private void AnimalIslandRe()
		{
			// Reloads the current animal after the reward popup closes, so any further reward or
			// its normal speech follows.
			EnableModal();
			NpcGet ();
		}
		
		/// <summary>
		/// 移動中の動物リスト閉じるボタン不可対応の為のメソッド
		/// </summary>
		/// <param name="npcData">Npc data.</param>
		public void AnimalIsland(Data.NpcData npcData)
		{
			//動物Contentsの設定
			CloseAnimal ();

			// Stored for SetAnimalIsland, NpcLoad, NpcGet and the reward request, which all read
			// it.
			tmpNpcData = npcData;
			
			//loadstatus 指定
			loadStatus = GardenDefine.NUM_LOAD_STATUS_ANIMAL_ISLAND;
			
			// The island is set up only after the fade has covered the screen.
			Common.LoadingManager.Instance.FadeIn(SetAnimalIsland);
		}
		/// <summary>
		/// 無人島設定
		/// </summary>
		private void SetAnimalIsland()
		{
			// From here on, gardenFlag makes NPC taps advance the speech balloon and blocks the
			// walk home.
			gardenFlag = GardenDefine.NUM_GARDEN_FLAG_ANIMAL;
			
			//基本設定
			labelName.text = tmpNpcData.name;
			userNameLabel.ChangeSprite ( 1 );
			panelUI.SetActive ( false );
			water.SetActive ( false );
			//気
			sprite2DDig.gameObject.SetActive(false);
			this.spriteTime.gameObject.SetActive ( false );
			this.btnPurchase.gameObject.SetActive ( false );
			
			this.balloon.SetActive ( true );
			smileAvatarManager.MotionChange(4 ,1);			
			avatarObject.transform.localPosition=	GardenDefine.POS_AVATAR_ANIMAL;
			
			sprite2DNPC.pivot = UIWidget.Pivot.Bottom;
			sprite2DNPC.gameObject.transform.localPosition = GardenDefine.POS_ANIMAL_ANIMAL;

			// The omikuji box appears only for an animal whose role is the omikuji box.
			omikujiBox.gameObject.SetActive( tmpNpcData.npc_role_type == (uint)NpcRoleType.OMIKUJI_BOX );
			StartCoroutine ( NpcLoad ( tmpNpcData ) );
		}

		/// <summary>
		/// 報酬アイテムを受取る
		/// </summary>
		private void NpcRewardReceiveExecute ()
		{
			// The navigation buttons stay hidden until NpcGetDone shows them again after the
			// reward.
			this.btnHome.SetActive ( false );
			this.btnAnimal.SetActive ( false );
			Common.WWWClient www = new Common.WWWClient (this, Common.StaticManager.URL_NPC_REWARD_RECEIVE_EXECUTE, false);
			// 送信内容格納
			Data.NpcRewardReceiveExecuteSend	sendData = new Data.NpcRewardReceiveExecuteSend ();
			sendData.npc_id = tmpNpcData.npc_id;
			www.AddData ("crypt", Common.WWWEncryption.EncryptWWW(sendData));
			www.OnDone = NpcRewardReceiveExecuteDone;
			www.Request ();
		} // NpcRewardReceiveExecute()
		public void NpcRewardReceiveExecuteDone (WWW www)
		{
			// 受信内容格納
			Data.NpcRewardReceiveExecuteReceive receiveData = Common.WWWEncryption.DecryptWWW<Data.NpcRewardReceiveExecuteReceive> (www.text);
			if (receiveData.result == Common.StaticManager.WWW_STATUS_SUCCESS) 
			{
				// 報酬アイテムアクセス
				switch ( receiveData.reward_item_data.type )
				{
				// Gem rewards show the gem icon with the count, for example name×5. Avatar and
				// interior rewards load their display image into the animal popup. Any other type
				// leaves the popup's icons as they were.
				case 3: //"ジェム"
					labelItemNameAnimal.text = receiveData.reward_item_data.name.Replace ( "<br>", string.Empty )   + "×"+ receiveData.reward_item_data.count;
					spriteJemAnimal.gameObject.SetActive ( true );
					spriteDispAnimal.gameObject.SetActive ( false );
					break;
				case 11: //"アバター"
					labelItemNameAnimal.text = receiveData.reward_item_data.name.Replace ( "<br>", string.Empty);
					spriteJemAnimal.gameObject.SetActive ( false );
					spriteDispAnimal.gameObject.SetActive ( true );
					StartCoroutine ( GetDisp ( 1, Common.StaticManager.bundleURL + "avatar/v" + receiveData.reward_item_data.bundle_version + "/avatar_" + receiveData.reward_item_data.item_id + "_disp", receiveData.reward_item_data.item_id + "_disp", (int)receiveData.reward_item_data.bundle_version ) );
					break;
				case 12: //　"インテリア"
					labelItemNameAnimal.text = receiveData.reward_item_data.name.Replace ( "<br>", string.Empty );
					spriteJemAnimal.gameObject.SetActive ( false );
					spriteDispAnimal.gameObject.SetActive ( true );
					StartCoroutine ( GetDisp ( 1, Common.StaticManager.bundleURL + "interior/v" + receiveData.reward_item_data.bundle_version + "/interior_" + receiveData.reward_item_data.item_id + "_disp" , receiveData.reward_item_data.item_id + "_disp", (int)receiveData.reward_item_data.bundle_version ) );
					break;
				default: //Noting
					break;
				}

				//吹き出し設定
				SetBalloonText ( receiveData.speech );
				DisableModal();

				Common.LoadingManager.Instance.FadeOut();
				
				// The reload status makes the next NpcGetDone remove the modal instead of fading
				// out.
				loadStatus = GardenDefine.NUM_LOAD_STATUS_ANIMAL_RELOAD;

				// The reward speech plays once using the reward handlers: fade in, hold, fade out,
				// then OpenPopAnimal.
				SetDelayBalloonTween ( GardenDefine.VALUE_DELAY_START_BALLOON_TWEEN );
				BallonRemoveOnFinished();
				this.tweenAlphaUp.onFinished.Add( this.delegateReverseBallonTweenAnimal );

				// Resetting right after PlayForward restarts each tween from its start, so a tween
				// that has already run plays again.
				this.tweenPositionUp.PlayForward();
				this.tweenPositionUp.ResetToBeginning();
				this.tweenPositionDown.PlayForward();
				this.tweenPositionDown.ResetToBeginning();

				this.tweenAlphaUp.PlayForward();
				this.tweenAlphaUp.ResetToBeginning();
				this.tweenAlphaDown.PlayForward();
				this.tweenAlphaDown.ResetToBeginning();
				// 吹き出し、動物の入れ替え
				// 吹き出し再生完了後にポップアップ

			}
			else 
			{
				GoToTitle (receiveData.result, receiveData.message);
			}
		} // NpcRewardReceiveExecuteDone()



		/// <summary>
		/// NPC情報アクセス
		/// </summary>
		private void NpcGet ()
		{
			Common.WWWClient www = new Common.WWWClient (this, Common.StaticManager.URL_NPC_GET, false);
			// 送信内容格納
			Data.NpcGetSend	sendData = new Data.NpcGetSend ();
			sendData.npc_id = tmpNpcData.npc_id;
			www.AddData ("crypt", Common.WWWEncryption.EncryptWWW(sendData));
			www.OnDone = NpcGetDone;
			www.Request ();
		} // NpcGet()
		/// <summary>
		/// NPC情報アクセス完了チェック
		/// </summary>
		/// <param name="www">www.</param>
		public void NpcGetDone (WWW www)
		{
			// 受信内容格納
			Data.NpcGetReceive receiveData = Common.WWWEncryption.DecryptWWW<Data.NpcGetReceive> (www.text);
			if (receiveData.result == Common.StaticManager.WWW_STATUS_SUCCESS) 
			{
				// A pending level-up goes straight to the reward, and the flow loops back here
				// until no reward is left.
				if ( receiveData.npc_data.levelup_flag == 1 ) 
				{
					//レベルアップのチェックがtrueならば、プレゼントを受け取る。
					loadStatus = GardenDefine.NUM_LOAD_STATUS_ANIMAL_RELOAD;
					NpcRewardReceiveExecute();
				}
				else
				{
					//赤い点の更新
					if ( giftCnt == 1 && loadStatus == GardenDefine.NUM_LOAD_STATUS_ANIMAL_RELOAD)
					{
						// When the collected reward was the only one, the gift mark can be hidden
						// without reloading the list.
						this.spriteGift.SetActive ( false );
					}

					btnHome.SetActive ( true );
					this.btnAnimal.SetActive ( true );

					//セリフの処理
					var seriftList = from data in receiveData.speech_list
						orderby data.sort descending
					        select data;

					// Lines are grouped by sort value from high to low, and each group is shuffled
					// and queued in turn. For example, sorts 3,3,1,1,1 queue the two 3-lines in
					// random order and then the three 1-lines.
					npcSpeechQueue.Clear();
					List<string> tmpSpeechArray = new List<string> ();

					// 999 marks that no group has started yet.
					uint tmpSortNow = 999;
					foreach( var speechData in seriftList )
					{
						if ( tmpSortNow == 999)
						{
							tmpSortNow = speechData.sort;
							tmpSpeechArray.Add( speechData.speech );
						}
						else if ( tmpSortNow == speechData.sort)
						{
							tmpSpeechArray.Add( speechData.speech );
						}
						else
						{
							// Ordering by fresh Guids shuffles the group.
							string[] tmp = tmpSpeechArray.ToArray().OrderBy( i => System.Guid.NewGuid() ).ToArray();
							for ( int j = 0; j < tmp.Length; j++ )
							{
								npcSpeechQueue.Enqueue( tmp[ j ]);
							}
							tmpSpeechArray.Clear ();
							tmpSortNow = speechData.sort;
							tmpSpeechArray.Add( speechData.speech );
						}

					}
					
					// The last group, the one with the lowest sort value, is kept as tmpSpeechList
					// and becomes the repeating pool once the queue is empty.
					tmpSpeechList = tmpSpeechArray.ToArray().OrderBy( i => System.Guid.NewGuid() ).ToArray();

					for ( int i = 0; i < tmpSpeechList.Length; i++ )
					{
						npcSpeechQueue.Enqueue ( tmpSpeechList[ i ] );
					}

					// Starts the endless balloon cycle after the standard delay.
					InitBalloonTween(GardenDefine.VALUE_DELAY_START_BALLOON_TWEEN);

					// After a reward the screen is already visible, so only the modal is removed.
					// On first arrival, the loading fade is lifted instead.
					if ( loadStatus == GardenDefine.NUM_LOAD_STATUS_ANIMAL_RELOAD )
					{
						loadStatus = GardenDefine.NUM_LOAD_STATUS_ANIMAL_ISLAND;
						DisableModal();
					}
					else
					{
						Common.LoadingManager.Instance.FadeOut();
					}
				}
			}
			else 
			{
				GoToTitle (receiveData.result, receiveData.message);
			}
		} // NpcGetDone()
		/// <summary>
		/// 吹き出しのテキストとサイズを設定
		/// </summary>
		/// <param name="t">T.</param>
		private void SetBalloonText(string t)
		{
			// Splits the text on <br> into label lines and sizes the balloon from them: width is
			// the label width plus 40, and height is 50 plus 30 per line. For example, 2 lines
			// give a height of 110 and place the tail at y -(110/2)-3 = -58.
			string[] txtArry = t.Split ( new string[] { "<br>"}, System.StringSplitOptions.None);
			string showStr = string.Empty ;

			int maxLength = 0;

			for ( int i = 0; i < txtArry.Length; i++ )
			{
				if ( i == 0)
				{
					maxLength = txtArry [ 0 ].Length;
					showStr = txtArry [ 0 ];
				}
				else
				{
					if ( maxLength < txtArry [ i ].Length)
					{
						maxLength = txtArry [ i ].Length;
					}
					showStr = showStr + "\n" + txtArry [ i ];
				} // if
			} // for
			
			this.labelBalloon.text = showStr;
			this.balloonUp.width = this.labelBalloon.width + 40;
			// The body rises 30 units into place, with its left edge at minus half its width.
			this.tweenPositionUp.from = new Vector3 ( this.balloonUp.width / 2f * -1f , -30f, 0f );
			this.tweenPositionUp.to = new Vector3 ( this.balloonUp.width / 2f * -1f, 0f, 0f );
			this.balloonUp.height = 50 + txtArry.Length * 30;
			this.balloonDown.transform.localPosition = new Vector3(0f, (float)(this.balloonUp.height / 2 * -1 - 3), 0f);
			// The tail also rises 30 units to its new resting position.
			this.tweenPositionDown.from = new Vector3 ( this.balloonDown.transform.localPosition.x, this.balloonDown.transform.localPosition.y - 30f,  this.balloonDown.transform.localPosition.z );
			this.tweenPositionDown.to = this.balloonDown.transform.localPosition;

			
			// The balloon sits above the animal: the island y, plus the scaled sprite height, plus
			// half the balloon height.
			this.balloon.transform.localPosition = new Vector3 ( GardenDefine.POS_ANIMAL_ANIMAL.x , GardenDefine.POS_ANIMAL_ANIMAL.y + sprite2DNPC.height * sprite2DNPC.transform.localScale.y + this.balloonUp.height / 2 , GardenDefine.POS_ANIMAL_ANIMAL.z  );
		} // SetBalloonText()
		#endregion
		
		#region ballon tween
		/// <summary>
		/// 島に戻るを押した時にぐらこんを戻す。
		/// </summary>
		public void AvatarIsland ()
		{
			gardenFlag = GardenDefine.NUM_GARDEN_FLAG_AVATAR;
			// Clearing tmpNpcData ends the island visit. NpcLoad reads it only under status 2.
			tmpNpcData = null;
			
			// Without an event animal there is nothing to reload. With one, the home animal is
			// reloaded under a fade with the RETURN status, so GetAnimalSprite restores the garden
			// afterwards.
			if ( eventNpcData == null )
			{
				sprite2DNPC.gameObject.SetActive ( false );
				spriteNPC = null;

				SetAvatarIslandPosition();
			}
			else
			{
				loadStatus = GardenDefine.NUM_LOAD_STATUS_RETURN;
				Common.LoadingManager.Instance.FadeIn( StartNpcLoad );
			}
		} // AvatarIsland()
		public void StartNpcLoad ()
		{
			StartCoroutine ( NpcLoad( eventNpcData ) );
		}
		
		/// <summary>
		/// ところに関わるパーツを全て表示する
		/// </summary>
		private void SetAvatarIslandPosition(){
			//基本設定
			labelName.text = tmpName;
			userNameLabel.SetSprite();
			panelUI.SetActive ( true );
			
			if ( waterActive )
			{
				water.SetActive ( true );
			}
			else
			{
				water.SetActive ( false );
			}
			
			// The gacha keeps the marker state it had before the island. The harvest rebuilds the
			// marker, timer and purchase balloon from digActive.
			if ( eventType == 1 )
			{
				/// ガチャの場合は遷移前のひの状態を引き継ぐ
				sprite2DDig.gameObject.SetActive(digActive);
			}
			else
			{
				/// ガチャ以外場合は再設定
				SetDigStatus ( digActive );
			}

			btnHome.SetActive ( false );
			balloon.SetActive ( false );
			smileAvatarManager.MotionChange(4, 0 );
			avatarObject.transform.localPosition=GardenDefine.POS_AVATAR_HOME;	// s_manの場所とぐらこんの場所ですり合わさせてます
			
			sprite2DNPC.gameObject.transform.localPosition = GardenDefine.POS_ANIMAL_HOME;
			omikujiBox.gameObject.SetActive( false );
		} // SetAvatarIslandPosition()
		/// <summary>
		/// エラー時に部屋またはタイトルへ戻る。
		/// </summary>
		/// <param name="result">Result.</param>
		private void GoToTitle (uint result, string message)
		{
			// A block-list status sends the player back to their own room instead of the title,
			// and resetting roomUserId makes the room load as theirs.
			if (result == Common.StaticManager.WWW_STATUS_BLOCKLIST){
				Common.StaticManager.roomUserId = Common.StaticManager.userID;
				_LoadScene( "Room" );
			}
			else
			{
				Common.LoadingManager.Instance.FadeOut();
				// Any other error shows the server message with the result code appended, then
				// loads the title when OK is tapped.
				Common.Popup winPop = Common.Popup.Show( message + "\n\n[error_code=" + result + "]", Common.PopupType.OK, 100, -5f );
				winPop.OnClickOk += () => 
				{
					_LoadScene( "Title" );
				};
			}
		}

		private void _LoadScene( string sceneName )
		{
			// The scene loads only after the loading fade has covered the screen.
			Common.LoadingManager.Instance.FadeIn(() =>
			{
				Common.CLifeSceneManager.LoadScene( sceneName );
			});
		}

		/// <summary>
		/// ぐらコンの歩行モーション設定。
		/// </summary>
		/// <param name="x">The x coordinate.座標</param>
		/// <param name="y">The y coordinate.座標</param>
		private void SetAvatarWalk ( float x, float y )
		{
			// Picks a facing from the target's position relative to the avatar: left and below
			// gives 0, right and below gives 1, left and above gives 2, right and above gives 3.
			// The same x keeps the current angle. Motion 8 is then played with that index.
			int idx = 0;

			if ( x == avatarObject.gameObject.transform.localPosition.x)
			{
				idx = smileAvatarManager.AngleIdx;
			}
			else if ( x < avatarObject.gameObject.transform.localPosition.x)
			{
				if (y < avatarObject.gameObject.transform.localPosition.y)
				{
					idx = 0;
				}
				else
				{
					idx = 2;
				}
			}
			else
			{
				if (y < avatarObject.gameObject.transform.localPosition.y)
				{
					idx = 1;
				}
				else
				{
					idx = 3;
				}
			}
			smileAvatarManager.MotionChange ( 8, idx );
		} // SetAvatarWalk()
		/// <summary>
		/// ぐらの家にぐらこんが移動する。
		/// </summary>
		public void OnClickNPC()
		{
			// At home, a tap walks the avatar to the event animal. On an island, the tap drives
			// the speech balloon instead.
			if ( gardenFlag == GardenDefine.NUM_GARDEN_FLAG_AVATAR)
			{
				if ( tweenAble)
				{
					tweenAble = false;
					panelUI.SetActive ( false );
					this.btnAnimal.SetActive ( false );
					this.btnPurchase.gameObject.SetActive ( false );
					SetAvatarWalk ((float)hashtableNPC[GardenDefine.HASH_KEY_X], (float)hashtableNPC[GardenDefine.HASH_KEY_Y]);
					// Walk time is the distance divided by SPEED_AVATAR, so every walk moves at
					// the same speed. For example, 300 units at a speed of 150 take 2 seconds.
					hashtableNPC[GardenDefine.HASH_KEY_TIME] = Vector2.Distance(new Vector3 ((float)hashtableNPC[GardenDefine.HASH_KEY_X], (float)hashtableNPC[GardenDefine.HASH_KEY_Y], 0f), avatarObject.gameObject.transform.localPosition) / GardenDefine.SPEED_AVATAR;
					iTween.MoveTo (avatarObject, hashtableNPC);
				}
			}
			else
			{
				//吹き出しのタップ。
				if(this.balloonUp.gameObject.transform.localPosition.y == GardenDefine.POS_BALLOON_UP_Y)
				{
					// When the balloon is fully up, the tap replays the current line with no delay
					// and then lets it fade out normally. Otherwise, the next line starts at once.
					SetDelayBalloonTween(0f);	// すぐに実行するセットの遅延値
					BallonRemoveOnFinished();

					this.tweenAlphaUp.RemoveOnFinished( this.delegateStartBallonTween );
					this.tweenAlphaUp.onFinished.Add( this.delegateReverseBallonTween );
					
					this.tweenPositionUp.PlayForward();
					this.tweenPositionUp.ResetToBeginning();
					this.tweenPositionDown.PlayForward();
					this.tweenPositionDown.ResetToBeginning();
					
					this.tweenAlphaUp.PlayForward();
					this.tweenAlphaUp.ResetToBeginning();
					this.tweenAlphaDown.PlayForward();
					this.tweenAlphaDown.ResetToBeginning();
				}
				else
				 {
					InitBalloonTween(0f); // すぐに実行するセット

				} // if
			} // if
		} // OnClickNPC ()
		/// <summary>
		/// 吹き出しのAlphaTweenとその番号、場所、位置のtween含むトウイーン
		/// </summary>
		/// <param name="delay">Delay.</param>
		private void InitBalloonTween( float delay )
		{
			// Clears any handler left from an earlier cycle before starting a line, so only one
			// handler is ever attached.
			SetDelayBalloonTween(delay);
			BallonRemoveOnFinished();

			StartBallonTween();

		}

		private void StartBallonTween2()
		{
			// Called when a fade-out ends. It waits the standard delay before showing the next
			// line.
			SetDelayBalloonTween(GardenDefine.VALUE_DELAY_START_BALLOON_TWEEN);
			StartBallonTween ();
		}

		private void StartBallonTween()
		{
			// Refills an empty queue with a new shuffle of the last group, so the animal keeps
			// talking.
			if ( npcSpeechQueue.Count == 0 )
			{
				string[] tmp = this.tmpSpeechList.ToArray().OrderBy( i => System.Guid.NewGuid() ).ToArray();
				for ( int i = 0; i < tmp.Length; i++ )
				{
					npcSpeechQueue.Enqueue( tmp[ i ] );
				}
			}
			SetBalloonText ( npcSpeechQueue.Dequeue() );

			// Swapping the handlers makes the end of this fade-in trigger ReverseBallonTween.
			this.tweenAlphaUp.RemoveOnFinished( this.delegateStartBallonTween );
			this.tweenAlphaUp.onFinished.Add( this.delegateReverseBallonTween );


			this.tweenPositionUp.PlayForward();
			this.tweenPositionUp.ResetToBeginning();
			this.tweenPositionDown.PlayForward();
			this.tweenPositionDown.ResetToBeginning();

			this.tweenAlphaUp.PlayForward();
			this.tweenAlphaUp.ResetToBeginning();
			this.tweenAlphaDown.PlayForward();
			this.tweenAlphaDown.ResetToBeginning();
		}
		
		/// <summary>
		/// トーク終了待機
		/// </summary>
		private void ReverseBallonTween()
		{
			SetDelayBalloonTween ( GardenDefine.VALUE_DELAY_REVERSE_BALLOON_TWEEN ); // 「！」テキストが表示され終わる時間

			// The fade-out waits the reverse delay, and its end starts the next line through
			// StartBallonTween2, which closes the loop.
			this.tweenAlphaUp.RemoveOnFinished( this.delegateReverseBallonTween );
			this.tweenAlphaUp.onFinished.Add( this.delegateStartBallonTween );

			this.tweenAlphaUp.PlayReverse();
			this.tweenAlphaUp.ResetToBeginning();
			this.tweenAlphaDown.PlayReverse();
			this.tweenAlphaDown.ResetToBeginning();
		}

		private void ReverseBallonTweenAnimal ()
		{
			SetDelayBalloonTween ( GardenDefine.VALUE_DELAY_REVERSE_BALLOON_TWEEN );

			// For a reward line, the fade-out ends in OpenPopAnimal instead of another line.
			this.tweenAlphaUp.RemoveOnFinished( this.delegateReverseBallonTweenAnimal );
			this.tweenAlphaUp.onFinished.Add( this.delegateFinishBallonTweenAnimal );

			this.tweenAlphaUp.PlayReverse();
			this.tweenAlphaUp.ResetToBeginning();
			this.tweenAlphaDown.PlayReverse();
			this.tweenAlphaDown.ResetToBeginning();
		}



		/// <summary>
		/// アニメーションのデレー値を指定
		/// </summary>
		/// <param name="f">float</param>
		private void SetDelayBalloonTween(float f)
		{
			// All four balloon tweens share one delay, so the body and tail move together.
			this.tweenPositionUp.delay = f;
			this.tweenPositionDown.delay = f;
			this.tweenAlphaUp.delay = f;
			this.tweenAlphaDown.delay = f;
		}

		/// <summary>
		///　最後トークの処理が残っているためのremove
		/// </summary>
		private void BallonRemoveOnFinished()
		{
			this.tweenAlphaUp.RemoveOnFinished( this.delegateStartBallonTween );
			this.tweenAlphaUp.RemoveOnFinished( this.delegateReverseBallonTween );
			this.tweenAlphaUp.RemoveOnFinished( this.delegateReverseBallonTweenAnimal );
			this.tweenAlphaUp.RemoveOnFinished( this.delegateFinishBallonTweenAnimal );
		}
		#endregion

		#region Hashtable用COMPMETHOD
		////////////////////////////////////
		/// ぐらこんをイベントNPC画面に指定座標ワープする
		////////////////////////////////////	
		private void CompleteTweenNPC ()
		{
			smileAvatarManager.MotionChange ( 0, -1 );

			// The dig scene reads the event id from StaticManager.
			Common.StaticManager.eventDigId = eventId;
			
			_LoadScene( "EventDig" );
			
		} // CompleteTweenNPC ()


		/// <summary>
		/// ぐらこんを井戸に指定座標ワープする
		/// </summary>
		public void OnClickWater ()
		{
			//完了しているチェック
			if ( tweenAble)
			{
				//初期化
				tweenAble = false;
				panelUI.SetActive ( false );
				btnAnimal.SetActive ( false );
				

				//値初期化
				tweenCnt = 0;
				// The water is hidden and waterActive cleared before the reply arrives, so leaving
				// for an island and returning does not bring it back.
				this.water.SetActive ( false );
				this.waterActive = false;
				
				// The request and the walk start together, and their completions meet through
				// tweenCnt.
				Common.WWWClient www = new Common.WWWClient (this, Common.StaticManager.URL_GARDEN_WATER_EXECUTE, false);
				// 送信内容格納
				Data.GardenWaterExecuteSend	sendData = new Data.GardenWaterExecuteSend ();
				sendData.user_id = Common.StaticManager.roomUserId;
				www.AddData ("crypt", Common.WWWEncryption.EncryptWWW(sendData));
				www.OnDone = GardenWaterExecuteDone;
				www.Request ();

				SetAvatarWalk ((float)hashtableWater[GardenDefine.HASH_KEY_X], (float)hashtableWater[GardenDefine.HASH_KEY_Y]);
				hashtableWater[GardenDefine.HASH_KEY_TIME] = Vector2.Distance(new Vector3 ((float)hashtableWater[GardenDefine.HASH_KEY_X], (float)hashtableWater[GardenDefine.HASH_KEY_Y], 0f), avatarObject.gameObject.transform.localPosition) / GardenDefine.SPEED_AVATAR;
				iTween.MoveTo (avatarObject, hashtableWater);
			}
		}
		/// <summary>
		/// 井戸マジック
		/// </summary>
		private void CompleteTweenWater ()
		{
			smileAvatarManager.MotionChange ( 104, 0 );
			// Whichever of this walk end and GardenWaterExecuteDone comes first only sets
			// tweenCnt. The second one restores input and the panels.
			if ( tweenCnt == 0)
			{
				//初回だけ２回のモーション再生
				tweenCnt = 1;
				
			}
			else
			{
				tweenAble = true;
				panelUI.SetActive ( true );
				btnAnimal.SetActive ( true );
			}
		}

		/// <summary>
		/// 井戸の実行完了
		/// </summary>
		/// <param name="www">www</param>
		public void GardenWaterExecuteDone (WWW www)
		{
			// 受信内容格納
			Data.GardenWaterExecuteReceive receiveData = Common.WWWEncryption.DecryptWWW<Data.GardenWaterExecuteReceive> (www.text);
			if (receiveData.result == Common.StaticManager.WWW_STATUS_SUCCESS) 
			{
				if ( tweenCnt == 0)
				{
					//初回だけ２回のモーション再生
					tweenCnt = 1;
					
				}
				else
				{
					// 井戸モーション２回終了
					tweenAble = true;
					panelUI.SetActive ( true );
					btnAnimal.SetActive ( true );
					
				}
			}
			else 
			{
				GoToTitle (receiveData.result, receiveData.message);
			}
		} // GardenWaterExecuteDone()
		////////////////////////////////////////////////
		/// 井戸演出完了

		/// <summary>
		/// 発掘のタップ。
		/// </summary>
		public void OnClickDig ()
		{
			if ( tweenAble )
			{
				// The collider stays disabled until the prize popup closes or the harvest flow
				// ends, which blocks repeated taps.
				this.colliderDig.enabled = false;
				//初期化
				tweenAble = false;
				commonBtnSE.Play();
				panelUI.SetActive ( false );
				this.btnAnimal.SetActive ( false );

				Hashtable hash;
				if ( eventType == 1 )
				{
					//イベント演出用のハッシュ
					hash = hashtableDig;
				}
				else
				{
					// Sets the completion name that EventCropHarvestPurchase replaces in this same
					// table.
					hashtableDig2[ GardenDefine.HASH_KEY_ON_COMPLETE_DIG ] = "CompleteTweenCrop";
					hash = hashtableDig2;
				}
				
				// If the avatar already stands at the dig spot, for example after a previous
				// harvest, the walk is skipped and the action runs at once.
				if ( avatarObject.gameObject.transform.localPosition.x == (float)hash[ "x" ] &&
				     avatarObject.gameObject.transform.localPosition.y == (float)hash[ "y" ] )
				{
					/// 目的地に移動し終わってる場合はアニメーションの必要はない
					CompleteTweenCrop();
				}
				else
				{
					SetAvatarWalk ((float)hash["x"], (float)hash["y"]);
					hash["time"] = Vector2.Distance(new Vector3 ((float)hash["x"], (float)hash["y"], 0f), avatarObject.gameObject.transform.localPosition) / GardenDefine.SPEED_AVATAR;
					iTween.MoveTo (avatarObject, hash);
				}
				
			}
		}
		
		
		////////////////////////////////////
		/// 掘るポイントのキラワーク起動＆光り処理
		////////////////////////////////////	
		private void CompleteTweenCrop ()
		{
			if ( eventType == 1 )
			{
				// The draw request goes out right after motion 108 starts. The harvest request
				// runs alongside motion 152, whose end sets motionFinish.
				smileAvatarManager.MotionChange ( 108, 0 );

				/// ガチャくじ実行
				EventGachaExecute ();
			}
			else
			{
				/// ハルヴェスト実行
				motionFinish = false;
				EventCropHarvestExecute ();

				smileAvatarManager.AvatarMotionComp = MotionFinish;
				smileAvatarManager.MotionChange ( 152, 0 );
			}
		} // CompleteTweenCrop ()

		/// <summary>
		/// Assigned to AvatarMotionComp before the harvest motions, and the result popups wait for
		/// it.
		/// </summary>
		public void MotionFinish ()
		{
			// 最後までモーション完了したか
			motionFinish = true;
		}

		/// <summary>
		/// ガチャ抽選実行
		/// </summary>
		public void EventGachaExecute ()
		{
			Common.WWWClient www = new Common.WWWClient (this, Common.StaticManager.URL_EVENT_GACHA_EXECUTE, false);
			// 送信内容格納
			Data.EventGachaExecuteSend	sendData = new Data.EventGachaExecuteSend ();
			sendData.event_id = eventId;
			www.AddData ("crypt", Common.WWWEncryption.EncryptWWW(sendData));
			www.OnDone = EventGachaExecuteDone;
			www.Request ();
		} // EventGachaExecute()
		
		/// <summary>
		/// ガチャ抽選実行完了
		/// </summary>
		/// <param name="www">www</param>
		public void EventGachaExecuteDone (WWW www)
		{
			// 受信内容格納
			Data.EventGachaExecuteReceive receiveData = Common.WWWEncryption.DecryptWWW<Data.EventGachaExecuteReceive> (www.text);
			if (receiveData.result == Common.StaticManager.WWW_STATUS_SUCCESS) 
			{
				// The local count follows each successful draw; for example, 3 left becomes 2. At
				// zero, the marker is removed.
				remainCount --;

				if ( remainCount <= 0 )
				{
					spriteDig = null;
					sprite2DDig.gameObject.SetActive(false);

					digActive = false;
				}

				// The labels show the remaining draws and the prize name, with its count on a
				// second line.
				this.labelRest.text = "残り" + remainCount + "回";
				this.labelItemName.text = receiveData.win_item_list.name.Replace ( "<br>", string.Empty ) + "\n×"+receiveData.win_item_list.count;

				switch ( receiveData.win_item_list.type )
				{
				// Gem prizes open the popup right away. Avatar and interior prizes open it from
				// GetDisp once their image has loaded.
				case 3: 
					spriteJem.gameObject.SetActive ( true );
					spriteDisp.gameObject.SetActive ( false );
					OpenPop ();
					panelUI.SetActive ( true );
					this.btnAnimal.SetActive ( true );
					break;
				case 11:
					spriteJem.gameObject.SetActive ( false );
					spriteDisp.gameObject.SetActive ( true );
					StartCoroutine ( GetDisp ( 0, Common.StaticManager.bundleURL + "avatar/v" + receiveData.win_item_list.bundle_version + "/avatar_" + receiveData.win_item_list.item_id + "_disp", receiveData.win_item_list.item_id + "_disp", (int)receiveData.win_item_list.bundle_version ) );
					break;
				case 12:
					spriteJem.gameObject.SetActive ( false );
					spriteDisp.gameObject.SetActive ( true );
					StartCoroutine ( GetDisp ( 0, Common.StaticManager.bundleURL + "interior/v" + receiveData.win_item_list.bundle_version + "/interior_" + receiveData.win_item_list.item_id + "_disp", receiveData.win_item_list.item_id + "_disp", (int)receiveData.win_item_list.bundle_version ) );

					break;
				default: // Noting
					break;
				}

				// ADJUST ガチャ実行
				var adEvent = new AdjustEvent ("YOUR_ADJUST_EVENT_TOKEN");
				Adjust.trackEvent (adEvent);
				
			}
			else 
			{
				GoToTitle (receiveData.result, receiveData.message);
			}
		} // EventGachaExecuteDone()

		/// <summary>
		/// 収穫実行
		/// </summary>
		public void EventCropHarvestExecute ()
		{
			Common.WWWClient www = new Common.WWWClient (this, Common.StaticManager.URL_EVENT_CROP_HARVEST_EXECUTE, false);
			// 送信内容格納
			Data.EventCropHarvestExecuteSend	sendData = new Data.EventCropHarvestExecuteSend ();
			Debug.Log ( "event_id = " + eventId );
			sendData.event_id = eventId;
			www.AddData ("crypt", Common.WWWEncryption.EncryptWWW(sendData));
			www.OnDone = EventCropHarvestExecuteDone;
			www.Request ();
		} // EventCropHarvestExecute()
		
		/// <summary>
		/// 収穫実行完了
		/// </summary>
		/// <param name="www">www</param>
		public void EventCropHarvestExecuteDone (WWW www)
		{
			// 受信内容格納
			Data.EventCropHarvestExecuteReceive receiveData = Common.WWWEncryption.DecryptWWW<Data.EventCropHarvestExecuteReceive> (www.text);
			if (receiveData.result == Common.StaticManager.WWW_STATUS_SUCCESS) 
			{
				/// 採掘結果表示
				CreateEventPop2 ( receiveData.item_list );

				/// 採掘可能時間取得用
				Common.WWWClient www2 = new Common.WWWClient (this, Common.StaticManager.URL_EVENT_GET_GARDEN, false);
				// 送信内容格納
				Data.EventGetGardenSend	sendData = new Data.EventGetGardenSend ();
				// The result popup is filled first. The garden is then asked again for the new
				// wait, and the answer goes to EventGetGardenDone2.
				sendData.event_id = eventId;
				www2.AddData ("crypt", Common.WWWEncryption.EncryptWWW(sendData));
				www2.OnDone = EventGetGardenDone2;
				www2.Request ();
			}
			else 
			{
				GoToTitle (receiveData.result, receiveData.message);
			}
		} // EventCropHarvestExecuteDone()

		
		/// <summary>
		/// 収穫アイテム表示
		/// </summary>
		private void CreateEventPop2 ( Data.ItemData[] itemdata )
		{
			// Fills at most four slots. Slots beyond the item count are hidden and moved out of
			// the grid, so Reposition lays out only the shown items; for example, two items keep
			// slots 0 and 1 in the grid. Every item_id must be a key of eventCropTex.
			for ( int i = 0; i < 4; i++ )
			{
				if ( i < itemdata.Length )
				{
					eventPopup2.spriteDisps[ i ].gameObject.SetActive ( true );
					eventPopup2.spriteDisps[ i ].transform.parent = eventPopup2.gridDisp.transform;
					eventPopup2.spriteDisps[ i ].sprite2D = eventCropTex[ itemdata[ i ].item_id ];
					eventPopup2.spriteDisps[ i ].MakePixelPerfect();
					eventPopup2.labelCounts[ i ].text = "×" + itemdata[ i ].count;
				}
				else
				{
					eventPopup2.spriteDisps[ i ].gameObject.SetActive ( false );
					eventPopup2.spriteDisps[ i ].transform.parent = eventPopup2.gameObject.transform;
				}
			}
			eventPopup2.gridDisp.Reposition ();
		} // CreateEventPop2()
		
		/// <summary>
		/// 収穫判定取得用結果表示
		/// </summary>
		/// <param name="www">www</param>
		public void EventGetGardenDone2 (WWW www)
		{
			// 受信内容格納
			Data.EventGetGardenReceive receiveData = Common.WWWEncryption.DecryptWWW<Data.EventGetGardenReceive> (www.text);
			if (receiveData.result == Common.StaticManager.WWW_STATUS_SUCCESS) 
			{
				// The new wait counts from now.
				startTime = System.DateTime.Now;
				secondToHarvest = (float)receiveData.second_to_harvest;
				eventPopup2.label.text = GardenDefine.POP_HERVEST ;

				this._SaveNextHarvestTime ( receiveData.second_to_harvest ); ///カウントダウン開始、残りsec保存

				// If the harvest motion has already ended, the popup opens now. Otherwise
				// WaitMotion2 opens it once motionFinish is set.
				if ( this.motionFinish )
				{
					tweenAble = true;
					colliderDig.enabled = true;
					/// 残り時間表示
					SetDigStatus ( false );
					panelUI.SetActive ( true );
					this.btnAnimal.SetActive ( true );
					/// pop表示
					eventPopup2.OpenPop();
				}
				else
				{
					StartCoroutine ( WaitMotion2 () );
				}
			}
			else 
			{
				GoToTitle (receiveData.result, receiveData.message);
			}
		} // EventGetGardenDone2()

		/// <summary>
		/// ハルヴェスト実行中
		/// </summary>
		/// <returns>The motion2.</returns>
		private IEnumerator WaitMotion2 ()
		{
			// Polls every frame, then leaves the waiting state in place so the countdown shows
			// behind the popup.
			while ( !motionFinish )
			{
				yield return null;
			}
			tweenAble = true;
			colliderDig.enabled = true;
			/// 残り時間表示
			SetDigStatus ( false );
			panelUI.SetActive ( true );
			this.btnAnimal.SetActive ( true );
			/// pop表示
			eventPopup2.OpenPop();
		}

		/// <summary>
		/// 　収穫直後の追加購入
		/// </summary>
		public void EventCropHarvestPurchase ()
		{
			// With too few gems, the player is offered the gem shop. Otherwise a confirmation
			// shows the price and the balance before and after; for example, a price of 30 with
			// 100 gems shows 100 → 70.
			if ( gemBar.Gem < paidHarvestPrice )
			{
				// ジェム不足ポップアップ
				Common.Popup popup = Common.Popup.Show( GardenDefine.POP_GEM_SHORTAGE, Common.PopupType.OK_Cancel, 100, -5f );
				popup.OnClickOk += () =>
				{
					gemBar.OnClickButton();	// ジェム購入画面開く
				};

			}
			else
			{
				Common.Popup popup = Common.Popup.Show( "[383C3C]" + paidHarvestPrice + GardenDefine.POP_GEM_PAY_FOR_HERVEST + gemBar.Gem + " → " + (gemBar.Gem - paidHarvestPrice) + "[-]"
				                                   , Common.PopupType.OK_Cancel, 100, -5f );
				// Parented under panelGarden without keeping its world position.
				popup.transform.SetParent( panelGarden.transform, false );
				popup.label.color = Common.StringExt.ToColor("FFFFFF");
				popup.OnClickOk += () => 
				{
					tweenAble = false;
					panelUI.SetActive ( false );
					this.btnAnimal.SetActive ( false );
					this.btnPurchase.gameObject.SetActive ( false );
					// Cleared so the result popup waits for this harvest motion to finish.
					motionFinish = false;
						
					hashtableDig2[ "oncomplete" ] = "CompleteTweenCropPurchase";
					SetAvatarWalk ((float)hashtableDig2[GardenDefine.HASH_KEY_X], (float)hashtableDig2[GardenDefine.HASH_KEY_Y]);
					hashtableDig2[GardenDefine.HASH_KEY_TIME] = Vector2.Distance(new Vector3 ((float)hashtableDig2[GardenDefine.HASH_KEY_X], (float)hashtableDig2[GardenDefine.HASH_KEY_Y], 0f), avatarObject.gameObject.transform.localPosition) / GardenDefine.SPEED_AVATAR;
					iTween.MoveTo (avatarObject, hashtableDig2);
				};
			}
		} // EventCropHarvestPurchase()
		
		
		/// <summary>
		/// 追加購入の移動完了
		/// </summary>
		private void CompleteTweenCropPurchase ()
		{
			// Starts the paid request and motion 152 together, the same pattern as the free
			// harvest.
			Debug.Log ( "Purchase" );
			/// ハルヴェスト実行
			EventCropHarvestPurchaseExecute ();
			
			/// モーでション再生。
			smileAvatarManager.AvatarMotionComp = MotionFinish;
			smileAvatarManager.MotionChange ( 152, 0 );
			
		} // CompleteTweenCropPurchase()

		public void EventCropHarvestPurchaseExecute ()
		{
			Common.WWWClient www = new Common.WWWClient (this, Common.StaticManager.URL_EVENT_CROP_HARVEST_PURCHASE_EXECUTE, false);
			// 送信内容格納
			Data.EventCropHarvestPurchaseExecuteSend	sendData = new Data.EventCropHarvestPurchaseExecuteSend ();
			sendData.event_id = eventId;
			www.AddData ("crypt", Common.WWWEncryption.EncryptWWW(sendData));
			www.OnDone = EventCropHarvestPurchaseExecuteDone;
			www.Request ();
		} // EventCropHarvestPurchaseExecute()
		
		/// <summary>
		/// 　収穫実行完了
		/// </summary>
		/// <param name="www">www</param>
		public void EventCropHarvestPurchaseExecuteDone (WWW www)
		{
			// 受信内容格納
			Data.EventCropHarvestPurchaseExecuteReceive receiveData = Common.WWWEncryption.DecryptWWW<Data.EventCropHarvestPurchaseExecuteReceive> (www.text);
			if (receiveData.result == Common.StaticManager.WWW_STATUS_SUCCESS) 
			{
				// ジェムバーの更新
				gemBar.Gem = (int)receiveData.wallet_data.total_gem_count;
				
				/// 採掘結果表示
				CreateEventPop2 ( receiveData.item_list );
				
				
				// Paid harvests show their own result text. No new garden request is made, so the
				// existing countdown carries on.
				eventPopup2.label.text = GardenDefine.POP_HERVEST_3TIMES;
				
				if ( this.motionFinish )
				{
					tweenAble = true;
					colliderDig.enabled = true;
					/// 残り時間表示
					SetDigStatus ( false );
					panelUI.SetActive ( true );
					this.btnAnimal.SetActive ( true );
					/// pop表示
					eventPopup2.OpenPop();
				}
				else
				{
					StartCoroutine ( WaitMotion2 () );
				}
			}
			else 
			{
				GoToTitle (receiveData.result, receiveData.message);
			}
		} // EventCropHarvestPurchaseExecuteDone()


		/// <summary>
		/// アイテムサイズファイル読込
		/// </summary>
		private IEnumerator GetDisp ( int type, string url, string bundleName, int ver )
		{
			while (!Caching.ready )
			{
				yield return null;
			}

			// Loads one display texture from a bundle. Type 0 fills the prize popup and then opens
			// it; any other type fills the animal popup.
			using (WWW www = WWW.LoadFromCacheOrDownload ( url, ver ))
			{
				yield return www;
				if(www.error == null)
				{
					AssetBundle assetBundle = www.assetBundle;
					Texture2D tex = (assetBundle.LoadAsset ( bundleName )) as Texture2D;
					Rect rect = new Rect (0, 0, tex.width, tex.height);
					
					tex.filterMode = FilterMode.Bilinear;
					if ( type == 0 )
					{
						spriteDisp.sprite2D = Sprite.Create (tex, rect, GardenDefine.POS_SPRITE_PIVOT_CENTER, 1.0f, 1u, SpriteMeshType.FullRect);
					}
					else
					{
						spriteDispAnimal.sprite2D = Sprite.Create (tex, rect, GardenDefine.POS_SPRITE_PIVOT_CENTER, 1.0f, 1u, SpriteMeshType.FullRect);
					}
					assetBundle.Unload(false);
				}
				else{
					Debug.Log(www.error);
				}
			}
			// The prize popup opens even if the download failed, so the draw flow always returns
			// control to the player.
			if ( type == 0 )
			{
				OpenPop ();
				panelUI.SetActive ( true );
				this.btnAnimal.SetActive ( true );
			}
			
		} // GetDisp()
		/// <summary>
		/// 家に戻るのタップ。
		/// </summary>
		public void OnClickHome()
		{
			// Works only from the home garden, walking the avatar home with the same
			// distance-based timing.
			if ( gardenFlag == 0  && tweenAble)
			{
				tweenAble = false;
				panelUI.SetActive ( false );
				this.btnAnimal.SetActive ( false );
				tweenAble = false;
				SetAvatarWalk ((float)hashtableHome[GardenDefine.HASH_KEY_X], (float)hashtableHome[GardenDefine.HASH_KEY_Y]);
				hashtableHome[GardenDefine.HASH_KEY_TIME] = Vector2.Distance(new Vector3 ((float)hashtableHome[GardenDefine.HASH_KEY_X], (float)hashtableHome[GardenDefine.HASH_KEY_Y], 0f), avatarObject.gameObject.transform.localPosition) / GardenDefine.SPEED_AVATAR;
				iTween.MoveTo (avatarObject, hashtableHome);
				
			}
		} // OnClickHome()
		/// <summary>
		/// 家に帰る演出終わったので、部屋シーンに移動。
		/// </summary>
		public void CompleteTweenHome ()
		{
			smileAvatarManager.MotionChange ( 0, -1 );
			
			_LoadScene( "Room" );
			
		} // CompleteTweenHome ()
		#endregion
		
		#region Tween(Star&cloud)
		/// 星2種モーション
		/// <summary>
		/// 星が最後までチェンジをしたので、チェンジする。
		/// </summary>
		/// <param name="ta">Ta.</param>
		public void CompTweenStar (TweenAlpha ta )
		{
			// Each star tween calls this when it finishes. At alpha 0 it plays back at once;
			// otherwise it waits 5 to 10 random seconds before playing forward again, so the stars
			// twinkle at varied times.
			if ( ta.gameObject.GetComponent<UISprite> ().alpha == 0f )
			{
				
				ta.delay = 0f;
				ta.PlayReverse();
			} // if
			else
			{
				ta.delay = Random.Range ( 5f, 10f );
				ta.PlayForward();
			}
		} // CompTweenStar ( TweenAlpha ta )
		
		/// 雲モーション
		/// <summary>
		/// 雲を自分が行けるところまで行ったら、反対にモーション。（無限に）
		/// </summary>
		public void CompTweenCloud(){
			
			// Switches the cloud to a looping tween along a fixed path. Each call doubles the
			// current duration.
			tweenCloud0.from = GardenDefine.POS_TWEEN_CLOUD_FROM;
			tweenCloud0.to = GardenDefine.POS_TWEEN_CLOUD_TO;
			tweenCloud0.style = UITweener.Style.Loop;
			tweenCloud0.duration = tweenCloud0.duration * 2f;
			tweenCloud0.PlayForward();
		} // CompTweenCloud()
		#endregion
		
		#region pop
		/// <summary>
		/// ガチャポップを開く。
		/// </summary>
		public void OpenPop(){
			
			// Waits for motionFinish, so the prize popup never appears while the avatar motion is
			// still playing.
			if ( this.motionFinish )
			{
				popupWin.SetActive ( true );
				
				tweenScalePop.PlayForward();
				tweenAlphaPop.PlayForward();
				tweenAlphaModalPop.PlayForward();
			}
			else
			{
				StartCoroutine ( WaitMotion () );
			}
		} // OpenPop()

		/// <summary>
		/// ガチャ実行中
		/// </summary>
		/// <returns>The motion.</returns>
		private IEnumerator WaitMotion()
		{
			while ( !motionFinish )
			{
				yield return null;
			}
			OpenPop ();
		}

		/// <summary>
		/// ポップのフェードアニメーションが終わったので、ポップを閉じる。
		/// </summary>
		public void OnFinishedFade(){
			// Called when the popup tweens end in either direction. Only a finished fade-out, with
			// alpha below the threshold, deactivates the window.
			if ( GardenDefine.VALUE_FADE_DECISION > spriteModalPop.alpha )
			{
				popupWin.SetActive ( false );
			}
		} // OnFinishedFade ()

		/// <summary>
		/// ガチャポップを閉じる。
		/// </summary>
		public void ClosePop(){
			commonBtnSE.Play();
			tweenScalePop.PlayReverse();
			tweenAlphaPop.PlayReverse();
			tweenAlphaModalPop.PlayReverse();
			
			// Closing the prize popup is what re-enables digging after a draw.
			tweenAble = true;
			colliderDig.enabled = true;

		} // ClosePop()

		/// <summary>
		/// アニマルポップを開く。
		/// </summary>
		public void OpenPopAnimal(){
			popupWinAnimal.SetActive ( true );
			
			tweenScalePopAnimal.PlayForward();
			tweenAlphaPopAnimal.PlayForward();
			tweenAlphaModalPopAnimal.PlayForward();
		} // OpenPopAnimal()
		/// <summary>
		/// アニマルポップのアニメーションが終了したので、消しながらNPC入れ替え。
		/// </summary>
		public void OnFinishedFadeAnimal(){
			// Once the popup has faded out, the animal is reloaded through AnimalIslandRe.
			if ( GardenDefine.VALUE_FADE_DECISION > spriteModalPopAnimal.alpha )
			{
				popupWinAnimal.SetActive ( false );
				AnimalIslandRe();
			}
		} // OnFinishedFadeAnimal()
		/// <summary>
		/// アニマルポップを閉じる。
		/// </summary>
		public void ClosePopAnimal(){
			commonBtnSE.Play();
			tweenScalePopAnimal.PlayReverse();
			tweenAlphaPopAnimal.PlayReverse();
			tweenAlphaModalPopAnimal.PlayReverse();
		} // ClosePopAnimal()
		#endregion
		
		#region modal
		/// <summary>
		/// モーダルを出す。
		/// </summary>
		public void EnableModal (){
			modal.gameObject.SetActive ( true );
			tweenAlphaModal.PlayForward();
		}
		/// <summary>
		/// モーダルを消す。
		/// </summary>
		public void DisableModal (){
			tweenAlphaModal.PlayReverse();
		}
		/// <summary>
		/// モーダルのTweenが終わったので、Object側状態を非アクティブ化。
		/// </summary>
		public void OnFinishedModal(){
			// The modal is deactivated only after it has faded out, below half alpha.
			if ( 0.5f > spriteModal.alpha )
			{
				modal.gameObject.SetActive ( false );
			}
		} // OnFinishedModal ()
		#endregion
		
		/// <summary>
		/// Update
		/// </summary>
		private void Update ()
		{
			// The frame clock runs only while an animal is shown or the marker is active.
			if ( spriteNPC != null || digActive )
			{
				sumDeltaTime = sumDeltaTime + Time.deltaTime;
				// Each 2-second cycle ends by resetting to frame 0.
				if ( sumDeltaTime > 2f )
				{
					sumDeltaTime = 0f;

					if ( spriteNPC != null )
					{
						sprite2DNPC.sprite2D = spriteNPC [ 0 ];
					}

					if ( digActive && spriteDig != null )
					{
						sprite2DDig.sprite2D = spriteDig [ 0 ];
					}
				}
				else
				{
					float interpal = 0.1f;
					if ( spriteNPC != null )
					{
						// The animal frame is the number of tenths of a second into the cycle; for
						// example, 0.35 s shows frame 3.
						int s = Mathf.FloorToInt( sumDeltaTime / interpal );
						sprite2DNPC.sprite2D = spriteNPC [ s ];
					}

					if ( digActive && spriteDig != null )
					{
						/// 0から9。0.1秒単位でスプライト切り替え
						int s = 0;
						
						float f2 = 0.1f;
						// The ten sparkle frames play twice per cycle, so both 0.35 s and 1.35 s
						// show frame 3.
						if ( sumDeltaTime > 1f )
						{
							s = Mathf.FloorToInt( ( sumDeltaTime - 1f ) / f2 );
						}
						else
						{
							s =	Mathf.FloorToInt ( sumDeltaTime / f2 );
						}
						sprite2DDig.sprite2D = spriteDig [ s ];
					}
				}
			}

			/// ハルヴェストの場合、残り時間表示
			if ( (!digActive) && gardenFlag == 0 && eventType == 2 && Common.StaticManager.userID == Common.StaticManager.roomUserId )
			{
				// The countdown runs only while waiting, in the owner's home garden, during a
				// harvest event. Remaining time is the server wait minus the time since startTime;
				// at zero or below, the state switches to ready, which sets digActive and stops
				// the countdown.
				float time = secondToHarvest - (float)(System.DateTime.Now - startTime).TotalSeconds;
				if ( time > 0f)
				{
					// The hour is left out under one hour and shown unpadded below ten. For
					// example, 3725 s gives hour 1, minute 2 and second 5, shown as 1:02:05, while
					// 125 s shows 02:05.
					int hour = Mathf.FloorToInt(time / 3600f);
					int minute = Mathf.FloorToInt( ( time - 3600 * hour ) / 60f);
					int second = Mathf.FloorToInt(time - 3600 * hour - minute * 60 );
					if ( hour == 0)
					{
						labelTime.text = string.Format( "{0:D2}", minute ) + ":" + string.Format( "{0:D2}", second );
					}
					else if ( hour >= 10)
					{
						labelTime.text = string.Format( "{0:D2}", hour ) + ":" +string.Format( "{0:D2}", minute ) + ":" + string.Format( "{0:D2}", second );
					}
					else
					{
						labelTime.text = hour + ":" +string.Format( "{0:D2}", minute ) + ":" + string.Format( "{0:D2}", second );
					}
				}
				else
				{
					/// ハルヴェスト可能に表示を変化
					SetDigStatus ( true );
				}
			}
		} // Update()
		
		public void CloseFooter()
		{
			this.menuManager.CloseAllSubMenu();
		}

		#region time
		/// <summary>
		/// 次の採掘予定時間の保存（インストール直後に起動を試みるとエラーが対処されるのでもう少し上の階層の情報を持っていくようにします）
		/// </summary>
		/// <param name="second_to_harvest">Second_to_harvest.</param>
		private void _SaveNextHarvestTime( uint second_to_harvest )
		{
			// Stores now plus the wait as a Unix time cast to int; for example, a 600 s wait
			// stores the time ten minutes from now.
			System.DateTime dt = System.DateTime.Now.AddSeconds( second_to_harvest );
			PlayerPrefs.SetInt( GardenDefine.PPKEY_HARVEST_EVENT_NEXT_HARVEST_TIME, (int)Common.UnixAndDateTimeExtention.ToUnixTime( dt ) );
		} // _SaveNextHarvestTime()

		/// <summary>
		/// 次の採掘予定時間のクリア
		/// </summary>
		private void _ClearNextHarvestTime()
		{
			if ( PlayerPrefs.HasKey(GardenDefine.PPKEY_HARVEST_EVENT_NEXT_HARVEST_TIME) )
			{
				PlayerPrefs.DeleteKey( GardenDefine.PPKEY_HARVEST_EVENT_NEXT_HARVEST_TIME );
			}
		} // _ClearNextHarvestTime()
		#endregion


		/// <summary>
		/// おみくじ箱を押したとき 
		/// </summary>
		private void OnClickOmikujiBox()
		{			
			// Uses the same fade-then-load pattern as _LoadScene to open the omikuji scene.
			Common.LoadingManager.Instance.FadeIn(() =>
			{
				Common.CLifeSceneManager.LoadScene("Omikuji");
			});
		}
	} // class
} // Garden
