/*
 * Runs the event screen. Start asks the server for the event data, and EventGetDone decodes it.
 * For event_type 2 it first loads a sound bundle, and then GetEventBundle loads the event's art
 * bundle and builds one of two layouts: a reward list for event_type 1, or a synthesis and
 * exchange shop for any other type. The eventGet field holds the latest server reply and is read
 * by the layout, count and reward code; ReLoadEventDone replaces it. Each server action sends its
 * request and continues in a matching Done callback, with a modal overlay raised to block repeat
 * taps. A successful synthesis plays a cut-in animation whose user data queues sounds in
 * seActionTmp, and Update plays that queue and also cycles the animated standing picture.
 */
using UnityEngine;
using System;
using System.Collections;
using Common;
using Common.Purchase;

namespace EventDig
{
	/// <summary>
	/// Child objects are found by name with the ViewBase helper GetScript, and buttons are bound
	/// with SetButtonMsg.
	/// </summary>
	public class EventDig	: ViewBase 
	{

		/// <summary>
		/// 各ボタンのスプライト
		/// </summary>		
		public UI2DSprite header;
		public UI2DSprite bt_back;
		public UI2DSprite bt_close;

		/// <summary>
		/// イベントヘッダー用オブジェクト
		/// </summary>
		public GameObject portal;
		public GameObject howTo;
		public GameObject reward;
		/// <summary>
		/// Page shown: 0 is the portal, 1 is the how-to page and 2 is the reward page. Change1 and
		/// Change2 set it, and BackSean reads it to decide between returning to the portal and
		/// leaving the scene.
		/// </summary>
		private int nowContents;
		public GameObject portalUnder;
		public UIScrollView portalScroll;
		public UI2DSprite bg01;
		public UI2DSprite story;
		public UI2DSprite bt01;
		public UI2DSprite bt02;
		public UILabel labelBt02;
		public UI2DSprite bt_garden;
		public UI2DSprite banner_gacha;
		/// <summary>
		/// Becomes true only when the event bundle contains banner_gacha.png. SetEvent2Count ANDs
		/// it in, so a banner the bundle lacked is never switched back on.
		/// </summary>
		private bool hasGachaBanner;
		public UI2DSprite img_line;
		public UI2DSprite pr;
		/// <summary>
		/// Holds 20 frames, pr_0 to pr_19, when the bundle has pr_1.png. When it is null, Update
		/// skips the picture animation.
		/// </summary>
		private Sprite[] prSprites;
		/// <summary>
		/// Seconds since the picture animation last restarted at frame 0. Update resets it once it
		/// passes 2.
		/// </summary>
		private float sumDeltaTime;

		/// <summary>
		/// ルール詳細用オブジェクト
		/// </summary>
		public UIScrollView howtoScroll;
		public UI2DSprite bg02;
		public UI2DSprite spriteHowto;
		public UI2DSprite bt_grdenHowto;	

		/// <summary>
		/// 報酬獲得用オブジェクト
		/// </summary>
		public UIScrollView rewardScroll;
		public UI2DSprite bg03;
		public GameObject rewardContainer1;
		public UI2DSprite cooperation;
		public UI2DSprite bt_grdenReward;
		public GameObject rewardItem;
		public UIGrid gridReward;
		public UILabel labelSum;

		/// <summary>
		/// 交換所
		/// </summary>
		public GameObject rewardContainer2;
		public UI2DSprite count;
		public UI2DSprite bt_exchange;
		/// <summary>
		/// Indexed in step with event_crop_list, so SetEvent2Count writes label i for crop i. There
		/// must be at least as many labels as crops.
		/// </summary>
		public UILabel[] labelCounts;
		public UI2DSprite bar01;
		public UI2DSprite bar01sp;
		public UIGrid gridSynthesis;
		public GameObject synthesisItem;
		public GameObject exchangeItem;
		public UI2DSprite bar02;
		public UIGrid gridSynthesis2;
		public UI2DSprite bt_grdenReward2;
		/// <summary>
		/// One entry per event_crop_synthesis_list element, in list order. SetEvent2Count uses it
		/// to set rate labels and enable or disable buttons.
		/// </summary>
		private SynthesisItem[] synthesisItemTmp;
		/// <summary>
		/// One entry per event_crop_exchange_list element, in list order. SetEvent2Count uses it to
		/// enable or disable the exchange buttons.
		/// </summary>
		private ExchangeItem[] exchangeItemTmp;

		/// <summary>
		/// ボタンが2回続けて押されない様にするためのモーダル画面
		/// </summary>
		public GameObject modal;
		public UISprite spriteModal;
		public TweenAlpha tweenAlphaModal;

		/// <summary>
		/// 合成時に登場するカットインアニメーション
		/// </summary>
		public Script_SpriteStudio_Root partsrootSynthesis;

		/// <summary>
		/// 交換所合成処理時のデータ
		/// </summary>
		private Data.EventCropSynthesisExecuteReceive eventCropSynthesisExecuteReceive;		//通信データの戻り値
		/// <summary>
		/// Set in the OK callback of synthesisExecuteOnClick just before EventCropSynthesisExecute
		/// runs. Only its synthesis_id is sent.
		/// </summary>
		private Data.EventCropSynthesisData eventCropSynthesisData;							//通信データの送り値
		/// <summary>
		/// Keyed by event_crop_id and filled once in GetEventBundle for non-score events.
		/// Dictionary.Add throws if the server repeats an id.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, string> cropNameDic;			//合成情報の効果の名前に対してアイテムの名前を持たせておくもの
		/// <summary>
		/// Written in the OK callback of EventCropExchange and read by EventCropExchangeExecute,
		/// which that same callback calls next.
		/// </summary>
		private string tmpExchangeID;//タッチアイテムの交換IDを一時的に保存しておくもの
		//合成アニメーションの名前
		public string tmpAnimName;
		//合成時のポップアップのオブジェクト
		public PanelPop panelPop;

		/// <summary>
		/// 各報酬イベントの報酬独自のデータ
		/// </summary>
		private Data.EventGetReceive eventGet;
		/// <summary>
		/// Score of the first quest entry whose achieve_flag is 0. It stays 0 when every entry is
		/// achieved.
		/// </summary>
		private uint nowScore;
		/// <summary>
		/// Number of reward rows GetEventBundle builds from the front of event_quest_list.
		/// </summary>
		private int rewardItemCnt;

		/// <summary>
		/// 報酬アイテムの獲得時データ
		/// </summary>
		private RewardItem rewardItemTmp;


		/// <summary>
		/// SE再生データ
		/// </summary>
		private System.Collections.Generic.Dictionary<int, uint> seActionTmp;
		//SE再生用のオーディオソース
		public AudioSource[] audioSources;
		//SE格納可変長配列
		private System.Collections.Generic.Dictionary<string, AudioClip> synthesisSE;

		// セーブデータバージョン
		private const int SEVersion = 1;

		/// <summary>
		/// Looked up once in Start and filled by SetEvent2Count with the count from
		/// trade_coin_list.
		/// </summary>
		private  UILabel m_starCountLabel;

		/// <summary>
		/// Does the local setup first (currency bar hidden, trade button bound, cut-in hidden,
		/// volumes set), then sends the event request. Everything else continues in EventGetDone.
		/// </summary>
		private void Start()
		{
			CurrencyBar.SharedInstance.ViewMode = BarViewMode.Hide;

			nowContents = 0;
			
			m_starCountLabel = GetScript<UILabel>("label_star_count");

			this.SetButtonMsg("bt_trade", TradeScene);

			//ビルド上がる前に一瞬立ち絵が見えてしまうためフラグでの切り替え
			partsrootSynthesis.FlagHideForce = true;
			partsrootSynthesis.AnimationStop ();


			//設定しているSEレベルを設定
			for (int i = 0; i < audioSources.Length; i++) {
				// PlayerPrefs.GetFloat returns 0 when no "SEVolume" key is saved, so every source
				// starts muted in that case.
				audioSources [i].volume = PlayerPrefs.GetFloat ("SEVolume");
			}

			// The loading rings become a child of the modal overlay, so they appear whenever
			// EnableModal shows it.
			NGUITools.AddChild (modal, Resources.Load("Prefabs/Common/LoadingRings") as GameObject);

			WWWClient client = new WWWClient( this, StaticManager.URL_EVENT_GET, false );

			Data.EventGetSend send = new Data.EventGetSend();
			send.event_id = StaticManager.eventDigId;
			// The send object is encrypted into a single "crypt" field. Every request in this
			// class follows the same pattern.
			client.AddData( "crypt", WWWEncryption.EncryptWWW( send ) );

			// The callback is assigned before Request so the reply always reaches EventGetDone.
			client.OnDone = EventGetDone;
			client.Request();
		}

		/// <summary>
		/// データ取得後
		/// </summary>
		/// <param name="www">Www.</param>
		public void EventGetDone( WWW www )
		{
			// Overwrites eventGet, which every later layout and count step reads.
			eventGet = WWWEncryption.DecryptWWW<Data.EventGetReceive>( www.text, true );

			if( eventGet.result == StaticManager.WWW_STATUS_SUCCESS ){
				
				// Both counters are reset because this runs on each successful event fetch.
				rewardItemCnt = 0;
				nowScore = 0;
				//報酬獲得前に表示すべき報酬の数を獲得
				for (int i = 0; i < eventGet.event_data.event_quest_list.Length; i++) {
					// A row is counted for type 1001, or for type 1002 when the entry before it is
					// achieved. Example: types 1001,1001,1002,1002 with flags 1,1,0,0 give
					// +1,+1,+1 (the previous flag is 1) and then no row (the previous flag is 0),
					// so the count is 3.
					if (eventGet.event_data.event_quest_list[i].quest_type == 1001 || (eventGet.event_data.event_quest_list[i].quest_type == 1002 && i > 0 && eventGet.event_data.event_quest_list [i - 1].achieve_flag == 1)) {
						rewardItemCnt++;
					}

					// Picks the score of the first unachieved entry. Example: scores 100,300,500
					// with flags 1,0,0 give 300.
					if (nowScore == 0 && eventGet.event_data.event_quest_list[i].achieve_flag == 0){
						nowScore = eventGet.event_data.event_quest_list[i].score;
					}
				}
				
				// Only event_type 2 creates synthesisSE. LoadSE itself starts GetEventBundle, so
				// both branches end in the same layout step.
				if (eventGet.event_data.event_type == 2) {	//合成イベントか？
					StartCoroutine (LoadSE());							//合成SEの取得とイベント情報の取得
				} else {
					StartCoroutine (GetEventBundle ());		//合成SEを取らないイベントはこちらへ
				}

			} else {
				// Shows the server message with its code and returns to the title when OK is
				// pressed.
				GoToTitle (eventGet.result, eventGet.message);
			}

		}

		/// <summary>
		/// 合成イベントだったとき用のSE取得
		/// </summary>
		/// <returns>The SE.</returns>
		private IEnumerator LoadSE() {
			// A fresh dictionary is made here. If the download fails it stays empty, and the later
			// ContainsKey checks just find nothing.
			synthesisSE = new System.Collections.Generic.Dictionary<string, AudioClip>();

			// SEVersion is used both in the path and as the cache version, so raising the constant
			// makes LoadFromCacheOrDownload fetch the bundle again.
			string url = StaticManager.bundleURL + "event/v" + SEVersion + "/eventse";
			using (WWW www = WWW.LoadFromCacheOrDownload(url, SEVersion)) {
				while (!www.isDone) {
					// Yielding the WWW object suspends until the download finishes, and the loop
					// re-checks isDone.
					yield return www;
				}

				if (www.error == null) {
					AssetBundle eventSE = www.assetBundle;

					foreach (string name in eventSE.GetAllAssetNames()) {
						AudioClip clip = eventSE.LoadAsset(name) as AudioClip;

						// Keeps the text after the last slash and drops ".wav". For example,
						// "se/eventse_3.wav" becomes the key "eventse_3", which is the form Update
						// and AnimationEnd look up. Add throws if two assets share a file name.
						string id = name.Substring(name.LastIndexOf("/") + 1, name.Length - name.LastIndexOf("/") - 1);
						synthesisSE.Add(id.Replace(".wav", string.Empty), clip);
					}

					// Unload(false) releases the bundle but keeps the clips already loaded, so the
					// dictionary entries stay playable.
					eventSE.Unload(false);
				} else {
					Debug.Log (www.error + " : " + url);
				}
			}

			// Layout continues whether or not the sound bundle loaded.
			StartCoroutine (GetEventBundle ());
		}

		/// <summary>
		/// 各イベントでのアセットバンドル取得と設定
		/// </summary>
		private IEnumerator GetEventBundle() {
			// LoadFromCacheOrDownload needs the cache system ready, so this waits a frame at a
			// time.
			while (!Caching.ready) {
				yield return null;
			}
			// The path and the cache version both come from bundle_version, so a new server
			// version forces a fresh download of event_<id>.
			string url = StaticManager.bundleURL + "event/v" + eventGet.event_data.bundle_version + "/event_" + eventGet.event_data.event_id;
			int uint_bundle_version = (int)eventGet.event_data.bundle_version;
			using (WWW wwwBundle = WWW.LoadFromCacheOrDownload( url, uint_bundle_version)) {
				yield return wwwBundle;
				if (wwwBundle.error == null) {
					
					AssetBundle bundle = wwwBundle.assetBundle;
					
					//ヘッダー設定
					this.header.sprite2D = CreateSp (bundle.LoadAsset ("header.png") as Texture2D); 
					this.bt_back.sprite2D = CreateSp (bundle.LoadAsset ("bt_back.png") as Texture2D);
					this.bt_back.MakePixelPerfect ();
					this.bt_close.sprite2D = CreateSp (bundle.LoadAsset ("bt_close.png") as Texture2D);	
					this.bt_close.MakePixelPerfect ();
					
					//イベントポータル設定
					this.bg01.sprite2D = CreateSp (bundle.LoadAsset ("bg01.png") as Texture2D); 

					// When title.png is present, the title sprite is filled, and story and pr are
					// re-pointed at the objects named "pr" and "story", so the story art and
					// standing picture trade places.
					bool bTitle = bundle.Contains ("title.png");							//タイトルありの時は読込み位置の調整
					if (bTitle) {
						this.GetScript<UI2DSprite> ("title").sprite2D = CreateSp (bundle.LoadAsset ("title.png") as Texture2D);
						this.GetScript<UI2DSprite> ("title").MakePixelPerfect ();											
						story = this.GetScript<UI2DSprite> ("pr");						
						pr = this.GetScript<UI2DSprite> ("story");
					}
					// With no title.png, the title object is hidden.
					this.GetScript<UI2DSprite>("title").gameObject.SetActive(bTitle);						//タイトルの表示判定

					//story表示
					if (eventGet.event_data.event_status == 2) {
						// event_status 2 selects story_end.png, and any other status selects
						// story.png.
						story.sprite2D = CreateSp (bundle.LoadAsset ("story_end.png") as Texture2D);
					} else {
						story.sprite2D = CreateSp (bundle.LoadAsset ("story.png") as Texture2D);
					}
					story.MakePixelPerfect ();
					
					if (eventGet.event_data.event_type == 1) {					//スコアイベント以外はpr欄に型抜を含む立ち絵表示
						this.pr.gameObject.SetActive(false);									//バナー位置を上にずらす
						// Recentres the lower portal block from the story height using integer
						// division. Example: a height of 300 gives (452 - 300) / 2 = 76.
						portalUnder.transform.SetLocalPositionY ((452 - story.height)/2);
					} else{
						pr.gameObject.SetActive (true);
						if (bundle.Contains ("pr_1.png")) {												//アニメーション立ち絵があった場合
							// The presence of pr_1.png is taken to mean all 20 frames, pr_0 to
							// pr_19, are in the bundle.
							prSprites = new Sprite[20];

							for (int i = 0; i < 20; i++) {
								prSprites [i] = CreateSp (bundle.LoadAsset ("pr_" + i + ".png") as Texture2D);
							}
						} else {																	//アニメーション立ち絵がなかった場合
							prSprites = null;
						}
						// pr_0 is the first frame shown in both cases. Update replaces it only
						// when prSprites is set.
						pr.sprite2D = CreateSp (bundle.LoadAsset ("pr_0.png") as Texture2D);
						pr.MakePixelPerfect ();

					}
					
					//その他ボタン設置
					this.bt01.sprite2D = CreateSp (bundle.LoadAsset("bt01.png") as Texture2D);
					// The depths 5, 6, 7 and later 9 fix the drawing order of the portal buttons
					// and the banner.
					this.bt01.depth = 5;

					this.bt02.sprite2D = CreateSp (bundle.LoadAsset ("bt02.png") as Texture2D);
					this.bt02.depth = 6;

					// This texture is loaded once and reused for the garden buttons on the portal,
					// how-to and reward pages.
					Texture2D gTex = bundle.LoadAsset ("bt_garden.png") as Texture2D;
					this.bt_garden.sprite2D = CreateSp (gTex);
					this.bt_garden.depth = 7;

					// img_line is loaded only together with the gacha banner. Without the banner,
					// both are hidden.
					if (bundle.Contains ("banner_gacha.png")) {
						this.banner_gacha.sprite2D = CreateSp (bundle.LoadAsset ("banner_gacha.png") as Texture2D);
						hasGachaBanner = true;
						this.banner_gacha.depth = 9;

						this.img_line.sprite2D = CreateSp (bundle.LoadAsset ("img_line.png") as Texture2D);
						this.img_line.MakePixelPerfect ();

					} else {											//ガチャバナーがなかった時の処理
						banner_gacha.gameObject.SetActive(false);
						img_line.gameObject.SetActive(false);
					}
					
					//ルール詳細設定
					bg02.sprite2D = CreateSp (bundle.LoadAsset ("bg02.png") as Texture2D);

					Texture2D texHow = bundle.LoadAsset ("howto.png") as Texture2D;
					spriteHowto.sprite2D = CreateSp (texHow);
					spriteHowto.MakePixelPerfect ();

					bt_grdenHowto.sprite2D = CreateSp (gTex);
					// Puts the garden button 50 units below the bottom of the how-to image.
					// Example: an image height of 1200 gives y = -1250.
					bt_grdenHowto.transform.localPosition = new Vector3(0,texHow.height * -1 - 50, 0);
					
					//報酬獲得設定
					bg03.sprite2D = CreateSp (bundle.LoadAsset ("bg03.png") as Texture2D);
						
					if (eventGet.event_data.event_type == 1) {								//スコアを集めるイベントの時は報酬一覧を表示
						// "N0" adds group separators with no decimals, so 12345 displays as
						// "12,345" under a comma-grouping culture.
						labelBt02.text = nowScore.ToString ("N0");	
						labelSum.text = nowScore.ToString ("N0");	
		
						rewardContainer1.SetActive(true);
						rewardContainer2.SetActive(false);

						cooperation.sprite2D = CreateSp (bundle.LoadAsset ("cooperation.png") as Texture2D);	//レイアウト基本位置を整える
						cooperation.MakePixelPerfect ();

						// Moves the grid down by half of how much the cooperation image exceeds
						// 480. Example: a height of 600 moves it down by 60.
						gridReward.transform.SetLocalPositionY(gridReward.transform.localPosition.y - (cooperation.height - 480)/2);
					
						bt_grdenReward.sprite2D = CreateSp (gTex);
						// i counts from 1 so it matches the image names item01, item02 and so on,
						// while quest data is read at i - 1.
						for( int i = 1; i < rewardItemCnt + 1; i++ ){
							GameObject obj = NGUITools.AddChild(gridReward.gameObject, rewardItem);
			
							obj.SetActive(true);
							// An entry with achieve_flag 0 gets the plain image. Any other flag
							// loads the "_clear" image.
							if (eventGet.event_data.event_quest_list [i - 1].achieve_flag == 0) {
								obj.GetComponent<UI2DSprite> ().sprite2D = CreateSp (bundle.LoadAsset ("item" + i.ToString ("00") + ".png") as Texture2D);
							} else {

								obj.GetComponent<UI2DSprite> ().sprite2D = CreateSp (bundle.LoadAsset ("item" + i.ToString ("00") + "_clear.png") as Texture2D);
							}

							// Each row gets its quest entry and the event's participation_flag.
							obj.GetComponent<RewardItem>().initItem(eventGet.event_data.event_quest_list[i - 1],  eventGet.event_data.participation_flag);
						}

						//残りガーデンバナーの位置調整 グリッド表示位置調整
						bt_grdenReward.transform.localPosition = new Vector3(gridReward.gameObject.transform.localPosition.x, gridReward.gameObject.transform.localPosition.y - (gridReward.cellHeight * rewardItemCnt) + (gridReward.cellHeight/2 - 50), 0);
											
					} else {																//ミニゲーム型お交換イベントの時は交換所を表示

						//タイトルのロード
						using (WWW www2 = WWW.LoadFromCacheOrDownload( StaticManager.bundleURL + "event/v" + eventGet.event_data.bundle_version + "/event_title_" + eventGet.event_data.event_id, (int)eventGet.event_data.bundle_version )) {
							// Titles come from a separate event_title_<id> bundle with the same
							// version. The loop waits for it before the image is read.
							while (!www2.isDone) {
								yield return www2;
							}
							if( www2.error == null ){
				
								AssetBundle bundleTitle = www2.assetBundle;

								// Builds the sprite with the same settings CreateSp uses. The
								// asset is named event_title_<id>.
								Texture2D tex = bundleTitle.LoadAsset ("event_title_" + eventGet.event_data.event_id) as Texture2D;
								Rect re = new Rect (0.0f, 0.0f, tex.width, tex.height);
								tex.filterMode = FilterMode.Bilinear;
								
								panelPop.spriteTitle.sprite2D = Sprite.Create(tex, re, new Vector2(0.5f, 0.5f), 1f, 1);
								panelPop.spriteTitle.MakePixelPerfect ();
								panelPop.spriteTitle.depth = 3;

								// The title bundle is released once its texture has become a
								// sprite.
								bundleTitle.Unload(false);

							} else {
								Debug.Log (www2.error);
							}
						}

						// The score label is hidden because only score events show a score.
						labelBt02.gameObject.SetActive (false);
						rewardContainer1.SetActive (false);
						rewardContainer2.SetActive (true);

						count.sprite2D = CreateSp (bundle.LoadAsset ("count.png") as Texture2D);					//レイアウト基本位置を整える
						count.MakePixelPerfect ();

						bt_exchange.sprite2D = CreateSp (bundle.LoadAsset ("bt_exchange.png") as Texture2D);
						bt_exchange.MakePixelPerfect ();

						bar01.sprite2D = CreateSp (bundle.LoadAsset ("bar01.png") as Texture2D);
						bar01.MakePixelPerfect ();
						
						//全体のレイアウト基本位置マウント。
						bar01.transform.SetLocalPositionY(bar01.transform.localPosition.y - (count.height - 480)/2 - 20.0f);
						// bar01 has just moved down by (count.height - 480) / 2 + 20, and the grid
						// sits 200 below it. Example: a count height of 560 moves bar01 down by
						// 60.
						gridSynthesis.transform.SetLocalPositionY(bar01.transform.localPosition.y - 200.0f);
						
						// Sized to the server list so slot i - 1 matches list entry i - 1 for
						// SetEvent2Count.
						synthesisItemTmp = new SynthesisItem[eventGet.event_data.event_crop_synthesis_list.Length];
						//合成欄の表示
						for (int i = 1; i < eventGet.event_data.event_crop_synthesis_list.Length + 1; i++) {
							GameObject obj;
							// Every entry except the last goes into the grid. The last is parented
							// to the grid's parent so it can be placed by hand under bar01sp
							// further down.
							if (i < eventGet.event_data.event_crop_synthesis_list.Length) {
								obj = NGUITools.AddChild (gridSynthesis.gameObject, synthesisItem);
								
							} else {
								obj = NGUITools.AddChild (gridSynthesis.gameObject.transform.parent.gameObject, synthesisItem);
								
							}
							obj.SetActive (true);

							SynthesisItem si = obj.GetComponent<SynthesisItem> ();
							si.spriteBg.sprite2D = CreateSp (bundle.LoadAsset ("item" + i.ToString ("00") + ".png") as Texture2D);
							si.spriteBg.MakePixelPerfect ();
							// btnIDX is 1-based, matching the item image number.
							si.btnIDX = i;
							si.eventCropSynthesisData = eventGet.event_data.event_crop_synthesis_list [i - 1];

							synthesisItemTmp [i - 1] = si;
						}

						bar01sp.sprite2D = CreateSp (bundle.LoadAsset ("bar01sp.png") as Texture2D);
						bar01sp.MakePixelPerfect ();

						// Places bar01sp under the Length - 1 grid rows. Example: cellHeight 200,
						// 4 entries and a bar height of 40 give grid y - ((600 - 100) + 20) = grid
						// y - 520.
						bar01sp.transform.SetLocalPositionY(gridSynthesis.gameObject.transform.localPosition.y - (((gridSynthesis.cellHeight * (eventGet.event_data.event_crop_synthesis_list.Length - 1)) - gridSynthesis.cellHeight/2) + bar01sp.height/2));
						//潰れる可能性があるため修正
						synthesisItemTmp [synthesisItemTmp.Length-1].transform.SetLocalPositionY(bar01sp.transform.localPosition.y - bar01sp.height/2 - gridSynthesis.cellHeight/2);
						
						bar02.sprite2D = CreateSp (bundle.LoadAsset ("bar02.png") as Texture2D);
						bar02.MakePixelPerfect ();

						// bar02 goes below all synthesis rows plus bar01sp, and gridSynthesis2 is
						// then hung 180 below it.
						bar02.transform.SetLocalPositionY(gridSynthesis.gameObject.transform.localPosition.y - (gridSynthesis.cellHeight * eventGet.event_data.event_crop_synthesis_list.Length) + (gridSynthesis.cellHeight/2 - 50)- bar01sp.height);
						gridSynthesis2.transform.SetLocalPositionY(bar02.transform.localPosition.y - 180);
						
						//交換ファイルの表示
						exchangeItemTmp = new ExchangeItem[eventGet.event_data.event_crop_exchange_list.Length];
						// Exchange images are named exchange01, exchange02 and so on, in list
						// order.
						for (int i = 1; i < eventGet.event_data.event_crop_exchange_list.Length + 1; i++) {
							GameObject obj = NGUITools.AddChild(gridSynthesis2.gameObject, exchangeItem);
			
							obj.SetActive(true);

							ExchangeItem ei = obj.GetComponent<ExchangeItem>();
							ei.spriteBg.sprite2D = CreateSp (bundle.LoadAsset("exchange" + i.ToString("00") + ".png") as Texture2D);
							ei.spriteBg.MakePixelPerfect ();
							ei.eventCropExchangeData = eventGet.event_data.event_crop_exchange_list[i - 1];

							exchangeItemTmp[i - 1] = ei;
						}

						bt_grdenReward2.sprite2D = CreateSp (gTex);
						// Same placement rule as the reward page: 50 units below the last exchange
						// row's midpoint.
						bt_grdenReward2.transform.localPosition = new Vector3(gridSynthesis2.gameObject.transform.localPosition.x, gridSynthesis2.gameObject.transform.localPosition.y - (gridSynthesis2.cellHeight * eventGet.event_data.event_crop_exchange_list.Length) + (gridSynthesis2.cellHeight/2 - 50), 0);
						
						// Built only here, so the names stay those of the first fetch;
						// ReLoadEventDone does not rebuild this map.
						cropNameDic = new System.Collections.Generic.Dictionary<string, string>();
						for (int i = 0; i < eventGet.event_data.event_crop_list.Length; i++) {
							cropNameDic.Add (eventGet.event_data.event_crop_list [i].event_crop_id, eventGet.event_data.event_crop_list [i].name);
						}

						// Must run after both item arrays above are filled, because it writes into
						// them by index.
						SetEvent2Count();		//交換所の個数更新
					}

					// The table is repositioned after all sprite sizes have changed.
					this.GetScript<UITable>("Table").Reposition();

					//バンドル解放
					bundle.Unload(false);
					// StaticManager.eventDigPage chooses the opening page: 0 opens the portal, and
					// any other value opens the reward page through Change2.
					howTo.SetActive(false);

					if (StaticManager.eventDigPage == 0) {
						reward.SetActive (false);
						portalScroll.ResetPosition();
						portal.SetActive (true);
					} else {
						Change2 ();
					}
					// Reset so that a later visit opens on the portal unless the caller sets it
					// again.
					StaticManager.eventDigPage = 0;
					// The screen fades in only after all sprites and positions are set.
					LoadingManager.Instance.FadeOut(null);

					} else {
						// A failed bundle load still fades out the loading screen, so the error
						// popup is visible.
						Debug.Log(wwwBundle.error);
						LoadingManager.Instance.FadeOut(null);
						Popup popup = Popup.Show("エラーが発生しました、タイトルに戻ります。", PopupType.OK, 500, -5.0f);
						popup.OnClickOk += () => LoadingManager.Instance.FadeIn(() => CLifeSceneManager.LoadScene("Title"));
					}
			}
		}


		/// <summary>
		/// 立ち絵読込み部分の共有
		/// </summary>
		/// <returns>The sp.</returns>
		/// <param name="tex">Tex.</param>
		private Sprite CreateSp(Texture2D tex) {
			// Uses the whole texture, a centred pivot and 1 pixel per unit. It also switches the
			// texture to bilinear filtering.
			Rect re = new Rect(0f, 0f, tex.width, tex.height);
			tex.filterMode = FilterMode.Bilinear;

			return Sprite.Create(tex, re, new Vector2(0.5f, 0.5f), 1f, 1);
		}


		/// <summary>
		/// 交換所の合成画面の個数更新
		/// </summary>
		private void SetEvent2Count() {
			// Maps each crop id to the amount the player holds, for the enable checks below.
			System.Collections.Generic.Dictionary<string, uint> cropDic = new System.Collections.Generic.Dictionary<string, uint> ();

			for (int i = 0; i < eventGet.event_data.event_crop_list.Length; i++) {
				// For example, a count of 5 shows as "5 個". Add throws on a repeated crop id.
				labelCounts [i].text = eventGet.event_data.event_crop_list [i].count + " 個";
				cropDic.Add (eventGet.event_data.event_crop_list [i].event_crop_id, eventGet.event_data.event_crop_list [i].count);
				
			}

			// A button is enabled only when the amount held is at least the amount required.
			// Example: needing 3 and holding 5 enables it; holding 2 disables it. An unknown crop
			// id disables it and logs.
			for (int i = 0; i < eventGet.event_data.event_crop_synthesis_list.Length; i++) {
				synthesisItemTmp [i].labelRate.text = eventGet.event_data.event_crop_synthesis_list [i].miracle_rate + "％";

				if (!cropDic.ContainsKey (eventGet.event_data.event_crop_synthesis_list [i].event_crop_id)) {
					Debug.Log ("<color=red>[EventDig]cropDic NotContainsKey :</color>" + eventGet.event_data.event_crop_synthesis_list [i].event_crop_id);
					synthesisItemTmp [i].btn.isEnabled = false;
				} else if (eventGet.event_data.event_crop_synthesis_list [i].count <= cropDic [eventGet.event_data.event_crop_synthesis_list [i].event_crop_id]) {
					synthesisItemTmp [i].btn.isEnabled = true;
				} else {
					synthesisItemTmp [i].btn.isEnabled = false;
				}
			}

			// Exchange buttons follow the same rule as the synthesis buttons above.
			for (int i = 0; i < eventGet.event_data.event_crop_exchange_list.Length; i++) {
				if (!cropDic.ContainsKey (eventGet.event_data.event_crop_exchange_list [i].event_crop_id)) {
					Debug.Log ("<color=red>[EventDig]cropDic NotContainsKey :</color>" + eventGet.event_data.event_crop_exchange_list [i].event_crop_id);
					exchangeItemTmp [i].btn.isEnabled = false;
				} else if (eventGet.event_data.event_crop_exchange_list [i].count <= cropDic [eventGet.event_data.event_crop_exchange_list [i].event_crop_id]) {
					exchangeItemTmp [i].btn.isEnabled = true;
				} else {
					exchangeItemTmp [i].btn.isEnabled = false;
				}
			}
				
			// Only the first normal item of the first synthesis entry decides which shop controls
			// are shown.
			if(eventGet.event_data.event_crop_synthesis_list.Length > 0 && eventGet.event_data.event_crop_synthesis_list[0].normal_item_list.Length > 0){
				bool bool_trade = eventGet.event_data.event_crop_synthesis_list[0].normal_item_list[0].type == 17; // 欠片の場合のみ星の欠片ショップに飛ぶ
				
				GetScript<UISprite>("bar_star").gameObject.SetActive(bool_trade);	// 欠片の場合のみ欠片数を表示
				GetScript<UISprite>("bt_trade").gameObject.SetActive(bool_trade);	// 欠片の場合のみ欠片ショップへ飛ぶボタンを表示
				banner_gacha.gameObject.SetActive(!bool_trade && hasGachaBanner);		// 欠片以外の場合のみガチャへ飛ぶボタンを表示
				
				// The star count is read from trade_coin_list[1]. "0" is shown when the list has
				// fewer than two entries.
				m_starCountLabel.text = eventGet.trade_coin_list.Length > 1 ? eventGet.trade_coin_list[1].count.ToString() : "0";
				
			} else {							//アイテムが正常取得できなかったとき
				// Reached when there is no synthesis entry, or the first one has no normal items.
				// OK returns to the title.
				Popup popup = Popup.Show(
                    "エラーが発生しました、タイトルに戻ります。",
                    PopupType.OK,
					500,
					-5.0f
				);

				popup.OnClickOk += () => LoadingManager.Instance.FadeIn(() => CLifeSceneManager.LoadScene("Title"));
			}
			
		}

		/// <summary>
		/// 目標達成報酬イベント用処理
		/// </summary>
		/// <param name="ri">リワードアイテム</param>
		public void EventQuestRewardReceiveExecute( RewardItem ri ){
			// The modal goes up before the request so the button cannot be tapped again while it
			// is in flight.
			EnableModal();			//モーダル起動
			rewardItemTmp = ri;

			WWWClient client = new WWWClient( this, StaticManager.URL_EVENT_QUEST_REWARD_RECEIVE_EXECUTE, false );

			Data.EventQuestRewardReceiveExecuteSend send = new Data.EventQuestRewardReceiveExecuteSend();
			// Sends a single quest id taken from the row that was tapped.
			send.quest_key_list = new string[]{rewardItemTmp.data.quest_id};

			client.AddData( "crypt", WWWEncryption.EncryptWWW( send ) );
			client.OnDone = EventQuestRewardReceiveExecuteDone;
			client.Request();

		}

		/// <summary>
		/// 報酬詳細
		/// </summary>
		/// <param name="www">Www.</param>
		public void EventQuestRewardReceiveExecuteDone( WWW www ){
			Data.EventQuestRewardReceiveExecuteReceive receive = WWWEncryption.DecryptWWW<Data.EventQuestRewardReceiveExecuteReceive>( www.text, true );
			if( receive.result == StaticManager.WWW_STATUS_SUCCESS ){
				
				string txt = "報酬を受け取りました\n\n";


				// Only the first reward item is described. Gems get a fixed label; other items use
				// their name with "<br>" removed. Example: "A<br>B" with count 3 gives "AB\n×3".
				if( receive.reward_item_list[0].type == (uint) Common.SHOP_TAB_TYPE.SHOP_TAB_GEM ) {
					txt += "ジェム" + "\n×" + receive.reward_item_list[0].count.ToString();
				}else{
					txt += receive.reward_item_list[0].name.Replace( "<br>", string.Empty ) + "\n×" + receive.reward_item_list[0].count.ToString();
				}
				// The row's button is disabled before the modal drops. On failure the modal stays
				// up while GoToTitle's popup leads to the title.
				rewardItemTmp.BtnDisable();
				DisableModal();
				Popup popup = Popup.Show(
					txt,
	                PopupType.OK,
					100,
					-5.0f
				);

			}else{
				GoToTitle(receive.result, receive.message );
			}
		}

		/// <summary>
		/// 交換所でアイテム交換ボタンが押されたとき
		/// </summary>
		/// <param name="data">Data.</param>
		public void synthesisExecuteOnClick(Data.EventCropSynthesisData data ){
			// Nothing is sent unless OK is pressed; Cancel leaves all state unchanged.
			Popup popup = Popup.Show(
                "合成します。\n\nよろしいですか？",
                PopupType.OK_Cancel,
				100,
				-5.0f
			);

			// The data is stored before EventCropSynthesisExecute, because that method reads it
			// from the field.
			popup.OnClickOk += () => 
			{
				EnableModal();
				eventCropSynthesisData = data;
				EventCropSynthesisExecute();
			};  
		}

		/// <summary>
		/// The caller must set eventCropSynthesisData and raise the modal first. This method only
		/// builds and sends the request.
		/// </summary>
		public void EventCropSynthesisExecute(){
            WWWClient client = new WWWClient( this, StaticManager.URL_EVENT_CROP_SYNTHESIS_EXECUTE, false );
			
			Data.EventCropSynthesisExecuteSend send = new Data.EventCropSynthesisExecuteSend();
			send.event_id = StaticManager.eventDigId;
			send.synthesis_id = eventCropSynthesisData.synthesis_id;
			
			client.AddData( "crypt", WWWEncryption.EncryptWWW( send ) );
			client.OnDone = EventCropSynthesisExecuteDone;
			client.Request();
		}
		
		public void EventCropSynthesisExecuteDone( WWW www ){
            // The reply is kept in a field because the CreatePopDisp coroutine reads it over
            // several frames.
            eventCropSynthesisExecuteReceive = WWWEncryption.DecryptWWW<Data.EventCropSynthesisExecuteReceive>( www.text, true );

			if( eventCropSynthesisExecuteReceive.result == StaticManager.WWW_STATUS_SUCCESS ){
                StartCoroutine(CreatePopDisp());
			}else{
				GoToTitle(eventCropSynthesisExecuteReceive.result, eventCropSynthesisExecuteReceive.message );
			}
		}

		/// <summary>
		/// ポップアップ内の画像表示と演出開始
		/// </summary>
		/// <returns>The pop disp.</returns>
		private IEnumerator CreatePopDisp(){
			// Waits for the cache system before any display bundle is loaded.
			while (!Caching.ready) {
				yield return null;
			}
			// The popup has two display slots. Slot i is filled when the server returned more than
			// i items; otherwise it is hidden and moved out of the grid so Reposition skips it.
			for (int i = 0; i < 2; i++) {
				if (i < eventCropSynthesisExecuteReceive.item_list.Length) {
					string bundleURL = string.Empty;

					// Only the MY_TEAM and MY_ROOM types fetch a display image. For other types
					// bundleURL stays empty, and the slot keeps whatever sprite it already has.
					switch (eventCropSynthesisExecuteReceive.item_list [i].type) {
						case (uint)SHOP_TAB_TYPE.SHOP_TAB_MY_TEAM :			//衣装
						// The path is avatar/v<bundle_version>/avatar_<item_id>_disp, and the
						// matching cache version is passed below.
						bundleURL = StaticManager.bundleURL + "avatar/v" + eventCropSynthesisExecuteReceive.item_list [i].bundle_version + "/avatar_"
							+ eventCropSynthesisExecuteReceive.item_list [i].item_id + "_disp";
							break ;
						case (uint)SHOP_TAB_TYPE.SHOP_TAB_MY_ROOM :			//部屋背景
						bundleURL = StaticManager.bundleURL + "interior/v" + eventCropSynthesisExecuteReceive.item_list [i].bundle_version + "/interior_"
							+ eventCropSynthesisExecuteReceive.item_list [i].item_id + "_disp";
							break;
					}

					if (bundleURL != string.Empty) {
						using (WWW www = WWW.LoadFromCacheOrDownload(bundleURL, (int)eventCropSynthesisExecuteReceive.item_list [i].bundle_version)) {

						yield return www;
						if (www.error == null) {
							AssetBundle bundle = www.assetBundle;

							// The texture asset inside the bundle is named <item_id>_disp.
							Texture2D tex = bundle.LoadAsset(eventCropSynthesisExecuteReceive.item_list[i].item_id + "_disp") as Texture2D;
							Rect re = new Rect (0.0f, 0.0f, tex.width, tex.height);
							tex.filterMode = FilterMode.Bilinear;

							panelPop.spriteDisps [i].sprite2D = Sprite.Create (tex, re, new Vector2 (0.5f, 0.5f), 1f, 1);

							bundle.Unload (false);
						} else {
							Debug.LogError (www.error);
						}
					}
					}

					// A "×n" count is shown only for the SP_ITEM type. Other types clear the
					// label.
					panelPop.spriteDisps [i].GetComponentInChildren<UILabel> (true).text = 
					(eventCropSynthesisExecuteReceive.item_list [i].type == (uint)SHOP_TAB_TYPE.SHOP_TAB_SP_ITEM) ? "×" + eventCropSynthesisExecuteReceive.item_list [i].count : string.Empty;
					
					panelPop.spriteDisps[i].gameObject.SetActive(true);
					// Reparenting keeps the world scale, so the local scale is set back to one
					// after the move into the grid.
					panelPop.spriteDisps[i].transform.parent = panelPop.gridDisp.transform;
					panelPop.spriteDisps[i].transform.localScale = Vector3.one;
				}else{
					panelPop.spriteDisps[i].gameObject.SetActive(false);
					panelPop.spriteDisps[i].transform.parent = panelPop.gameObject.transform;
				}

			}

			// One item gives the plain message chosen by its type. Two items take the other
			// branch, with both the "_r" animation and the bonus message.
			if (eventCropSynthesisExecuteReceive.item_list.Length == 1) {
				switch (eventCropSynthesisExecuteReceive.item_list [0].type) {
					case (uint)SHOP_TAB_TYPE.SHOP_TAB_MY_TEAM :			//衣装
						panelPop.label.text = "アイテムができました♪";
					break;
					case (uint)SHOP_TAB_TYPE.SHOP_TAB_MY_ROOM :			//部屋背景
						panelPop.label.text = "アイテムができました♪";
					break;
					default :											//通常アイテム
						panelPop.label.text = "星のつぶができました♪";
					break;
				}
			} else {
				// "_r" is appended to the current value. Example: "synth" becomes "synth_r".
				tmpAnimName = tmpAnimName + "_r";

				// The bonus message is chosen only by the first item's type.
				panelPop.label.text = (eventCropSynthesisExecuteReceive.item_list [0].type == (uint)SHOP_TAB_TYPE.SHOP_TAB_MY_ROOM) ?
				"ミラクルモード発生♪\nオマケでもう一つアイテムがもらえました♪" : "ミラクルモード発生♪\nオマケでアバターアイテムがもらえました♪";
			}
			// Lines up the visible slots before the animation begins.
			panelPop.gridDisp.Reposition ();
			
			AnimationStart ();
		}

		/// <summary>
		/// 演出用アニメーションを再生
		/// </summary>
		public void AnimationStart(){
			//SEのイベントに使う値の登録
			if (seActionTmp == null) {
				// Created on the first play only, with both callbacks attached once. Until then
				// Update finds it null and plays nothing.
				seActionTmp = new System.Collections.Generic.Dictionary<int, uint>();
				partsrootSynthesis.FunctionUserData = MixerControl;
				partsrootSynthesis.FunctionPlayEnd = AnimationEnd;
			}
			partsrootSynthesis.FlagHideForce = false;	//ビルド時の表示を解除

			// The animation index is looked up by tmpAnimName, so that name must exist in the
			// root's animation list.
			partsrootSynthesis.AnimationPlay (partsrootSynthesis.IndexGetAnimation (tmpAnimName),1,-1,0.0f,Script_SpriteStudio_Root.PlayStyle.NORMAL,"_start");			
		}

		/// <summary>
		/// アニメーションの終了時
		/// </summary>
		/// <returns><c>true</c>, if end was animationed, <c>false</c> otherwise.</returns>
		/// <param name="InstanceRoot">Instance root.</param>
		/// <param name="ObjectControl">Object control.</param>
		public bool AnimationEnd(Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl){
			// Runs when the cut-in ends: it drops the modal, hides the cut-in, opens the result
			// popup and plays eventse_3 on source 0 if it was loaded.
			DisableModal();									//モーダル解除
			partsrootSynthesis.FlagHideForce = true;		//アニメーションの終了時に最初の位置に戻す
			panelPop.OpenPop();								//ポップアップの起動
			// Without the sound bundle the key is absent and no sound plays.
			if (synthesisSE.ContainsKey ("eventse_3")) {
				audioSources[0].clip = synthesisSE["eventse_3"];		//成功時SEの起動
				audioSources[0].Play ();
			}
			return true;
		}

		/// <summary>
		/// 交換所の個数表示更新
		/// </summary>
		public void ReLoadEvent(){
			// Same request as Start, but the reply goes to ReLoadEventDone, which only refreshes
			// counts and leaves the layout alone.
			EnableModal();
			
			WWWClient client = new WWWClient( this, StaticManager.URL_EVENT_GET, false );
			
			Data.EventGetSend send = new Data.EventGetSend();
			send.event_id = StaticManager.eventDigId;
			client.AddData( "crypt", WWWEncryption.EncryptWWW( send ) );
			
			client.OnDone = ReLoadEventDone;
			client.Request();
		}
		
		/// <summary>
		/// 交換所更新作業
		/// </summary>
		/// <param name="www">Www.</param>
		public void ReLoadEventDone( WWW www )
		{
			// The counts are recomputed from the new lists, while the item components keep the
			// data given to them at layout time.
			eventGet = WWWEncryption.DecryptWWW<Data.EventGetReceive>( www.text, true );
			
			if( eventGet.result == StaticManager.WWW_STATUS_SUCCESS ){
				SetEvent2Count();
				DisableModal();

			} else {
				GoToTitle (eventGet.result, eventGet.message);
			}

		}

		/// <summary>
		/// 交換作業開始
		/// </summary>
		/// <param name="d">D.</param>
		public void EventCropExchange(Data.EventCropExchangeData d){
            // The message comes from the crop name map and the first exchange item. Example: crop
            // X ×10 for item Y ×1 reads "X10個を\nY1個に\n交換します。…".
            Popup popup = Popup.Show(
                cropNameDic[d.event_crop_id] + d.count + "個を\n" + d.exchange_item_list[0].name + d.exchange_item_list[0].count + "個に\n交換します。\n\nよろしいですか？",
                PopupType.OK_Cancel,
				100,
				-5.0f
			);

			popup.OnClickOk += () => 
			{
				// The id is stored first because EventCropExchangeExecute reads it from the field.
				tmpExchangeID = d.exchange_id;
                EventCropExchangeExecute();
			};  
		}

		/// <summary>
		/// 交換作業の通信送信と受け取り
		/// </summary>
		public void EventCropExchangeExecute(){
			// The modal is raised here, unlike the synthesis path, where the OK callback raises
			// it.
			EnableModal();

			WWWClient client = new WWWClient( this, StaticManager.URL_EVENT_CROP_EXCHANGE_EXECUTE, false );
			
			Data.EventCropExchangeExecuteSend send = new Data.EventCropExchangeExecuteSend();
			send.event_id = StaticManager.eventDigId;
			send.exchange_id = tmpExchangeID;
			
			client.AddData( "crypt", WWWEncryption.EncryptWWW( send ) );
			client.OnDone = EventCropExchangeExecuteDone;
			client.Request();
		}
		
		public void EventCropExchangeExecuteDone( WWW www ){
			Data.EventCropExchangeExecuteReceive receive = WWWEncryption.DecryptWWW<Data.EventCropExchangeExecuteReceive>( www.text, true );
			
			if( receive.result == StaticManager.WWW_STATUS_SUCCESS ){
				// After OK on the success popup, ReLoadEvent refreshes the held amounts and button
				// states.
				DisableModal();
                Popup popup = Popup.Show("交換しました", PopupType.OK, 100, -5.0f);
                popup.OnClickOk += () => ReLoadEvent();
			}else{
				GoToTitle(receive.result, receive.message);
			}
		}

		/// <summary>
		/// ルール詳細へ飛ぶ
		/// </summary>
		public void Change1(){
			// Shows the how-to page from the top and records page 1 for the back button.
			portal.SetActive (false);
			howTo.SetActive (true);
			howtoScroll.ResetPosition();
			nowContents = 1;
		}

		/// <summary>
		/// 報酬へ飛ぶ
		/// </summary>
		public void Change2(){
			// Also called from GetEventBundle when eventDigPage is not 0, so it must work straight
			// after the layout is built.
			portal.SetActive (false);
			reward.SetActive (true);
			rewardScroll.ResetPosition();
			nowContents = 2;
		}

		/// <summary>
		/// 戻るボタンを押した時
		/// </summary>
		public void BackSean(){
			// From the portal, the previous scene is loaded. From either other page, both pages
			// are hidden and the portal is shown from the top.
			if (nowContents == 0) {
				LoadingManager.Instance.FadeIn(() => CLifeSceneManager.LoadPrevScene());
			} else {
				nowContents = 0;
				howTo.SetActive (false);
				reward.SetActive (false);
				portal.SetActive (true);
				portalScroll.ResetPosition();
			}
		}

		/// <summary>
		/// ガチャへ飛ぶ
		/// </summary>
		public void GachaSean(){
			// Fades out before loading the gacha scene.
			LoadingManager.Instance.FadeIn(() => {

				CLifeSceneManager.LoadScene("Gacha");

			});
		}
		
		/// <summary>
		/// ガーデンへ飛ぶ
		/// </summary>
		public void GardenSean(){
			// roomUserId is set to the player's own userID before the garden scene loads.
			StaticManager.roomUserId = StaticManager.userID;
			LoadingManager.Instance.FadeIn(() => CLifeSceneManager.LoadScene( "Garden" ));
		}

		/// <summary>
		/// 終了ボタンを押したとき
		/// </summary>
		public void CloseSean(){
			// Loads the top scene after the fade.
			LoadingManager.Instance.FadeIn(() => CLifeSceneManager.LoadTopScene());
		}

		/// <summary>
		/// 通信エラー時の共有文
		/// </summary>
		/// <param name="result">Result.</param>
		/// <param name="message">Message.</param>
		private void GoToTitle( uint result, string message ){
            // The error code is appended to the message. Example: message "X" with result 3 shows
            // "X\n\n[error_code=3]". OK returns to the title.
            Popup popup = Popup.Show(message + "\n\n[error_code=" + result + "]", PopupType.OK, 500, -5.0f);
            popup.OnClickOk += () => LoadingManager.Instance.FadeIn(() => CLifeSceneManager.LoadScene("Title"));
		}

		/// <summary>
		/// 星の欠片ショップに飛ぶ
		/// </summary>
		private void TradeScene()
		{
			// Bound to the "bt_trade" button in Start.
			LoadingManager.Instance.FadeIn(() => CLifeSceneManager.LoadScene("SystemTrade"));
		}

		/// <summary>
		/// The overlay is activated before fading in so it blocks taps at once.
		/// </summary>
		public void EnableModal() {
			modal.gameObject.SetActive(true);
			tweenAlphaModal.PlayForward();
		}
		
		public void DisableModal() {
			// Only reverses the fade. OnFinishedModal is what deactivates the overlay.
			tweenAlphaModal.PlayReverse();
		}
		
		public void OnFinishedModal() {
			// Deactivates only when the alpha is below 0.5, so the overlay stays after a fade-in
			// and goes away after a fade-out.
			if( spriteModal.alpha < 0.5f ) {
				modal.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// 演出にAnimatonDataをもたせ、
		/// Dictionaryを通すことでどのパーツからも再生可能なようにした関数
		/// </summary>
		/// <param name="InstanceRoot">Instance root.</param>
		/// <param name="PartsName">Parts name.</param>
		/// <param name="PartsID">Parts I.</param>
		/// <param name="AnimationNo">Animation no.</param>
		/// <param name="FrameNoDecode">Frame no decode.</param>
		/// <param name="FrameNoKeyData">Frame no key data.</param>
		/// <param name="Data">Data.</param>
		/// <param name="FlagWayBack">If set to <c>true</c> flag way back.</param>
		public void MixerControl(Script_SpriteStudio_Root InstanceRoot, string PartsName, int PartsID, int AnimationNo, int FrameNoDecode, int FrameNoKeyData, Library_SpriteStudio.Data.AttributeUserData Data, Boolean FlagWayBack){
			// Reads text user data starting with "s" from the animation. "s" alone queues on
			// source 0, and "s_N" on source N - 1; the number selects the sound. Example: "s_2"
			// with Number 5 sets key 1 to 5, and Update plays eventse_5 on audioSources[1].
			if (Data.IsText == true) {
				if(Data.Text.Substring(0,1) == "s") {
					if(Data.Text.Length == 1) {
						if(seActionTmp.ContainsKey(0)){
							seActionTmp[0] = Data.Number;
						}else{
							seActionTmp.Add(0, Data.Number);
						}
					}else{
						string[] tmp = Data.Text.Split(new string[]{"_"}, System.StringSplitOptions.None);

						int idKey = int.Parse(tmp[1]) - 1;
						
						if (seActionTmp.ContainsKey (idKey)) {
							seActionTmp [idKey] = Data.Number;
						} else {
							seActionTmp.Add (idKey, Data.Number);
						}
					}
				} 
			}
		}


		/// <summary>
		/// SEの再生を担当するUpdate
		/// Awake,Start時ではまだ参照できないためこちらで判断する
		/// </summary>
		void Update () {
			// Each queued key must be a valid audioSources index. Entries whose clip was not
			// loaded are skipped, and the queue is cleared after each pass.
			if (seActionTmp != null && seActionTmp.Count > 0) {
				foreach (System.Collections.Generic.KeyValuePair<int, uint> kvp in seActionTmp) {
					if (!synthesisSE.ContainsKey ("eventse_" + kvp.Value)) {
						continue;
					}
					audioSources [kvp.Key].clip = synthesisSE ["eventse_" + kvp.Value];
					audioSources [kvp.Key].Play ();
				}
				seActionTmp.Clear ();
			}

			//立ち絵が動いているかどうか
			if (prSprites != null) {
				// Adds the frame time to the elapsed time used to choose the frame.
				sumDeltaTime += Time.deltaTime;
				// The frame is floor(time / 0.1): for example, 0.35 s gives frame 3. After more
				// than 2 s it restarts at frame 0, so the 20 frames span about 2 seconds.
				if (sumDeltaTime > 2f) {							//２秒待ち
					sumDeltaTime = 0f;
					pr.sprite2D = prSprites [0];
				} else {
					float oneSec = 0.1f;							//1/10秒ごとにチェック
					int ii = Mathf.FloorToInt (sumDeltaTime / oneSec);
					pr.sprite2D = prSprites [ii];
				}
			}
		}

		/// <summary>
		/// 報酬ページを一番下まで表示
		/// </summary>
		public void RewardScrollDown()
		{
			// A vertical drag amount of 1 moves the reward scroll view to its bottom end.
			rewardScroll.SetDragAmount(0f, 1f, false);
		}

	}

}
