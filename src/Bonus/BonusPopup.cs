/*
 * Runs the home-screen bonus sequence as a chain of server callbacks. It fetches the login stamp
 * list, then the apology gift list, downloads each entry's sprites in coroutines, and shows the
 * gifts one by one before turning to the login stamps. After both lists are exhausted it updates
 * the step counter, shows notice popups and may show a ticket caution popup before ending with
 * PopupClose and destroying itself. The counters mandatoryDistNumber and bonusNumber hold the
 * position in this chain, and NextPopup is the step that advances it. When opened from the option
 * screen, only the first stamp of type 3 is fetched and shown, and the next NextPopup call
 * destroys the object.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Common;
using Common.Purchase;
using Data;
using StepCount;


namespace Bonus
{
	/// <summary>
	/// Instantiated from the prefab by Show or StampConfirm; the serialized fields wire up the
	/// child BonusScript popups and the fallback sprites used when downloads are skipped or fail.
	/// </summary>
	public class BonusPopup : MonoBehaviour
	{
		//ポップアップ終了通知用のデリゲート
		public delegate void PopupCloseDelegate();
		//ポップアップ終了通知用のイベント
		public event PopupCloseDelegate PopupClose = ( ) => { };

		//-----------------------------------------------------
		//-   Constant
		//-----------------------------------------------------
		private const int		DEFAULT_DEPTH			= 50;
		private const float 	DEFAULT_Z				= -5.0f;
        private const string	PREFAB_PATH_BONUS		= "Prefabs/Bonus/BonusPopup";
        /// <summary>
        /// PlayerPrefs key holding, as an int, the Unix time when the ticket popup was last shown.
        /// </summary>
        private readonly string	PPKEY_TICKET_POPUP		= "HOME_TICKET_POPUP";
        private const string	DEFAULT_TEXT_OK			= "OK";
        private const string	DEFAULT_TEXT_CANCEL		= "キャンセル";

        //-----------------------------------------------------
		//-   Public Members
		//-----------------------------------------------------
		public ShowIn thisShowIn;						//HomeもしくはOptionか
		public BonusScript apologyPopup;				//お詫びスクリプト
		public BonusScript dailyPopup;					//デイリー会話スクリプト
		public BonusScript beginnerPopup;				//ビギナー会話スクリプト
		public BonusScript spotPopup;					//スポット会話スクリプト
		public BonusScript eventPopup;					//イベント会話スクリプト
		public BonusScript birthdayPopup;				//誕生日会話スクリプト
		public BonusScript totalPopup;					//通常会話スクリプト
		/// <summary>
		/// Index of the stamp being processed; GetLoginStampGet, LoginStampTextureSetting and
		/// NextLoginStamp all address this slot, so it must not change while a stamp request or
		/// download is running.
		/// </summary>
		public int bonusNumber;							//ログインボーナス配列の何番か
		/// <summary>
		/// Index of the next apology gift to show; once it passes the last index, NextPopup moves
		/// on to login stamps.
		/// </summary>
		public int mandatoryDistNumber;					//お詫びプレゼント配列の何番か
		public UIPanel root;											//おおもと(Depth調整専用)
		public LoginStampData[] loginStampDataList;						//ログインスタンプデータリスト(サーバーから)
		public MandatoryDistData[] mandatoryDistDataList;				//お詫びプレゼントデータリスト(サーバーから)
		/// <summary>
		/// Kept parallel to mandatoryDistDataList: MandatoryDistTextureSetting appends exactly one
		/// title per gift, so entry i belongs to gift i.
		/// </summary>
		public List<Sprite> mandatoryTitleSprite;						//お詫びプレゼント吹き出し画像
		/// <summary>
		/// Also one entry per gift in the same order; types 3 and 4 get gemSprite and coinSprite,
		/// and a failed bundle download also falls back to gemSprite.
		/// </summary>
		public List<Sprite> mandatorySprite;							//お詫びプレゼントアイテム画像
		/// <summary>
		/// One list per stamp; the array is created when the stamp list arrives, but a slot is
		/// filled only when that stamp is fetched.
		/// </summary>
		public List<Sprite>[] loginStampSprite;							//ログインスタンプアイテム画像
		public Sprite loginStampPopupTitleSprite;						//ビギナー,スポット吹き出し画像
		public Sprite poupTitleSprite;									//お詫びプレゼント吹き出し初期画像
		public Sprite gemSprite;										//ジェム画像
		public Sprite coinSprite;										//コイン画像
		public Sprite errorSprite;

        //-----------------------------------------------------
		//-   Private Members
		//-----------------------------------------------------
		private const string TEXTURE_PATH_CAUTION_TICKET = "Textures/Gacha/img_cautionticket";

        //-----------------------------------------------------
		//-   Common Methods
		//-----------------------------------------------------
		private void Start()
		{
			// The download coroutine appends to these lists, so they must exist before a gift list
			// arrives.
			mandatoryTitleSprite = new List<Sprite>();
			mandatorySprite = new List<Sprite> ();
		}

		/// <summary>
		/// Activates the object, applies depth and Z to root, then requests the stamp list, whose
		/// callback drives the rest of the sequence.
		/// </summary>
		public void BonusDataSet (ShowIn showIn, int depth, float z)
		{
			gameObject.SetActive (true);
			thisShowIn = showIn;
			SetDepth (depth);
			SetZ (z);
			RequestLoginStampGetList ();
		}

		/// <summary>
		/// Example with two gifts and mandatoryDistNumber at 0: the first call shows gift 0 and
		/// sets it to 1, the second shows gift 1 and sets 2, and the third sees 2 &gt; 1 and turns
		/// to login stamps at bonusNumber.
		/// </summary>
		public void NextPopup()
		{
			//Option画面での表示の場合は破棄する
			if (thisShowIn == ShowIn.Option) {
				Destroy (gameObject);
			} else {
				if (mandatoryDistNumber > mandatoryDistDataList.Length - 1) {
					// All stamps handled: step counting, notices and the ticket check follow.
					if (bonusNumber > loginStampDataList.Length - 1) {
						//残りの通知
						GetStepCount ();
					} else {
						// A stamp is fetched only when next_receivable_date is nonzero and
						// second_to_receive is zero; otherwise it is skipped by recursing with the
						// next index, one call per skipped entry.
						if (loginStampDataList [bonusNumber].next_receivable_date != 0 && loginStampDataList [bonusNumber].second_to_receive == 0) {
							RequestLoginStampGet (loginStampDataList [bonusNumber]);
						} else {
							bonusNumber++;
							NextPopup ();
						}
					}
				} else {
					// The sprite lists are indexed with the same counter, so each gift's sprites
					// must already be appended before it is shown.
					apologyPopup.PopupDataSet (mandatoryDistDataList [mandatoryDistNumber], mandatorySprite [mandatoryDistNumber], mandatoryTitleSprite [mandatoryDistNumber], DEFAULT_DEPTH);
					mandatoryDistNumber++;
				}
			}
		}

		/// <summary>
		/// Shows the stamp at bonusNumber once its sprites are ready, then advances bonusNumber so
		/// the next NextPopup looks at the following stamp. Types 1, 2 and 3 go to beginnerPopup,
		/// spotPopup and dailyPopup; any other type shows nothing but still advances.
		/// </summary>
		public void NextLoginStamp()
		{
			switch (loginStampDataList [bonusNumber].type) {
			case 1:
				beginnerPopup.StampSheetDataSet (loginStampDataList [bonusNumber], loginStampSprite [bonusNumber], false, DEFAULT_DEPTH);
				break;
			case 2:
				spotPopup.SpotDataSet (loginStampDataList [bonusNumber], loginStampSprite [bonusNumber], loginStampPopupTitleSprite);
				break;
			case 3:
				// From the option screen, a daily stamp goes to StampSheetDataSet with true when
				// the same condition NextPopup uses holds, and to StampSheetDataConfirm otherwise;
				// from home it passes false.
				if (thisShowIn == ShowIn.Option) {
					if (loginStampDataList [bonusNumber].next_receivable_date != 0 && loginStampDataList [bonusNumber].second_to_receive == 0) {
						dailyPopup.StampSheetDataSet (loginStampDataList [bonusNumber], loginStampSprite [bonusNumber], true, DEFAULT_DEPTH);
					} else {
						dailyPopup.StampSheetDataConfirm (loginStampDataList [bonusNumber], loginStampSprite [bonusNumber], DEFAULT_DEPTH);
					}
				} else {
					dailyPopup.StampSheetDataSet (loginStampDataList [bonusNumber], loginStampSprite [bonusNumber], false, DEFAULT_DEPTH);
				}
				break;
			}
			bonusNumber++;
		}

		/// <summary>
		/// Loads the prefab from Resources, instantiates it and starts the sequence at once.
		/// </summary>
		public static BonusPopup Show(ShowIn showIn = ShowIn.Home, int depth = DEFAULT_DEPTH, float z = DEFAULT_Z)
		{
			var inst = Resources.Load<BonusPopup>  (PREFAB_PATH_BONUS);
			var obj = Instantiate(inst) as BonusPopup;
			obj.BonusDataSet (showIn, depth, z);
			return obj;
		}

		/// <summary>
		/// Instantiates the same prefab without calling BonusDataSet, so no request is made and the
		/// object keeps its prefab settings.
		/// </summary>
		public static BonusPopup StampConfirm()
		{
			var inst = Resources.Load<BonusPopup>  (PREFAB_PATH_BONUS);
			var obj = Instantiate(inst) as BonusPopup;
			return obj;
		}

		public void SetDepth (int depth)
		{
			root.depth = depth;
		}

		public void SetZ (float z)
		{
			root.transform.SetLocalPositionZ(z);
		}

		/// <summary>
		/// スタンプボードのリストを要求する
		/// </summary>
		public void RequestLoginStampGetList()
		{
			// The send object is encrypted into the single crypt form field, the pattern each
			// request here follows.
			var param = new LoginStampGetListSend();
			var www = new WWWClient(this,StaticManager.URL_LOGIN_STAMP_GET_LIST);
			www.AddData("crypt",WWWEncryption.EncryptWWW(param));
			www.OnDone = GetLoginStampGetList;
            www.OnFail = (WWW wwwError) => { 
                Popup.Show(wwwError.error).OnClickOk += delegate() { }; 
            };
			www.OnDisposed = delegate() {  };
			www.Request();
		}

		/// <summary>
		/// スタンプボードのリストを取得
		/// </summary>
		public void GetLoginStampGetList(WWW www)
		{
			// A non-success result raises PopupClose and destroys the object before anything is
			// shown.
			LoginStampGetListReceive recieve = WWWEncryption.DecryptWWW<LoginStampGetListReceive>(www.text,true);
			if (recieve.result == StaticManager.WWW_STATUS_SUCCESS) {
				loginStampDataList = recieve.login_stamp_list;
				loginStampSprite = new List<Sprite>[loginStampDataList.Length];
				if (thisShowIn == ShowIn.Option) {
					//もしOption画面から呼び出されていた場合ログイン会話のみ呼び出し
					for (int Count = 0; Count < loginStampDataList.Length; Count++) {
						if (loginStampDataList [Count].type == 3) {
							Debug.Log ("<color=blue>OptionLoginStamp</color>");
							bonusNumber = Count;
							RequestLoginStampGet (loginStampDataList [Count]);
							break;
						}
					}
				} else {
					// The home flow fetches the apology gifts next, so gifts are shown before any
					// stamp.
					RequestMandatoryDistGetList ();
				}
			} else {
				PopupClose ();
				Destroy (gameObject);
			}
		}

		public void RequestLoginStampReceiveExecute( )
		{
			var param = new LoginStampReceiveExecuteSend();
			param.login_stamp_id=string.Empty;
			var www = new WWWClient(this,StaticManager.URL_LOGIN_STAMP_RECEIVE_EXECUTE);
			www.AddData("crypt",WWWEncryption.EncryptWWW(param));
			www.OnDone = GetLoginStampReceiveExecute;
            www.OnFail = (WWW wwwError) => { 
                Popup.Show(wwwError.error).OnClickOk += delegate() { }; 
            };
			www.OnDisposed = delegate() {  };
			www.Request();
		}

		public void GetLoginStampReceiveExecute(WWW www)
		{
			LoginStampReceiveExecuteReceive recieve = WWWEncryption.DecryptWWW<LoginStampReceiveExecuteReceive>(www.text,true);
			if (recieve.result == StaticManager.WWW_STATUS_SUCCESS) {
			} else {
			}
		}

		/// <summary>
		/// ログインスタンプを要求する
		/// </summary>
		public void RequestLoginStampGet( LoginStampData loginstampData )
		{
			var param = new LoginStampGetSend();
			// Only the stamp id is sent; the reply is stored at bonusNumber, not at an index
			// looked up from the id.
			param.login_stamp_id=loginstampData.login_stamp_id;
			var www = new WWWClient(this,StaticManager.URL_LOGIN_STAMP_GET);
			www.AddData("crypt",WWWEncryption.EncryptWWW(param));
			www.OnDone = GetLoginStampGet;
            www.OnFail = (WWW wwwError) => { 
                Popup.Show(wwwError.error).OnClickOk += delegate() { }; 
            };
			www.OnDisposed = delegate() {  };
			www.Request();
		}

		/// <summary>
		/// ログインスタンプを取得
		/// </summary>
		public void GetLoginStampGet(WWW www )
		{
			LoginStampGetReceive recieve = WWWEncryption.DecryptWWW<LoginStampGetReceive>(www.text,true);
			if (recieve.result == StaticManager.WWW_STATUS_SUCCESS) {
				// The reply overwrites the list entry before the sprites load, so NextLoginStamp
				// reads the server's returned copy.
				loginStampDataList [bonusNumber] = recieve.login_stamp_data;
				StartCoroutine (LoginStampTextureSetting(recieve.login_stamp_data));
			} else {
				// On failure the stamp is skipped; in Option mode the NextPopup call then destroys
				// the object.
				bonusNumber++;
				NextPopup ();
			}
		}

		/// <summary>
		/// お詫びプレゼントリストを要求する
		/// </summary>
		public void RequestMandatoryDistGetList()
		{
			var param = new MandatoryDistGetListSend();
			var www = new WWWClient(this,StaticManager.URL_MANDATORY_DIST_GET_LIST);
			www.AddData("crypt",WWWEncryption.EncryptWWW(param));
			www.OnDone = GetMandatoryDistGetList;
			// On failure, after the player taps OK, an empty gift list is substituted so NextPopup
			// moves straight on to login stamps.
			www.OnFail = (WWW wwwError) => {
				Popup.Show(wwwError.error).OnClickOk += delegate() {
					mandatoryDistDataList = new MandatoryDistData[0];
					NextPopup ();
				};
			};
			www.Request();
		}

		/// <summary>
		/// お詫びプレゼントリストを取得
		/// </summary>
		/// <param name="www">Www.</param>
		public void GetMandatoryDistGetList(WWW www )
		{
			MandatoryDistGetListReceive recieve = WWWEncryption.DecryptWWW<MandatoryDistGetListReceive>(www.text,true);
			if (recieve.result == StaticManager.WWW_STATUS_SUCCESS) {
				mandatoryDistDataList = recieve.mandatory_dist_list;
				// The coroutine calls NextPopup itself once every gift sprite is in place.
				StartCoroutine (MandatoryDistTextureSetting ());
			} else {
				// With an empty list the check in NextPopup compares 0 > -1, which is true, so it
				// goes straight to the stamps.
				mandatoryDistDataList = new MandatoryDistData[0];
				NextPopup ();
			}
		}

		public void RequestInfoGetPopupList()
		{
			var param = new InfoGetPopupListSend();
			var www = new WWWClient(this,StaticManager.URL_INFO_GET_POPUP_LIST);
			www.AddData("crypt",WWWEncryption.EncryptWWW(param));
			www.OnDone = GetInfoGetPopupList;
            www.OnFail = (WWW wwwError) => { Popup.Show(wwwError.error); };
			www.OnDisposed = delegate() {  };
			www.Request();
		}

		/// <summary>
		/// Each branch ends in CheckGachaTicket, either at once or when the notice popup closes.
		/// </summary>
		public void GetInfoGetPopupList( WWW www )
		{
			var recieve = WWWEncryption.DecryptWWW<InfoGetPopupListReceive>(www.text,true);
			if( recieve.result == StaticManager.WWW_STATUS_SUCCESS ){
				if (recieve.info_list.Length > 0) {
					var popup = Notice.NoticePopup.Show( recieve.info_list, Notice.ShowIn.home,DEFAULT_DEPTH,-5f );
					// If the notice popup has already destroyed itself, the ticket check runs
					// directly instead of waiting for NoticeClose.
					if (!popup.IsDestroyed) {
						// Passing false keeps the popup's local position, scale and rotation under
						// the new parent.
						popup.transform.SetParent (transform.parent, false);
						popup.NoticeClose += delegate() {
							CheckGachaTicket ();
						};
					} else {
						CheckGachaTicket ();
					}
				} else {
					CheckGachaTicket ();
				}
			} else {
				CheckGachaTicket ();
			}
		}

		/// <summary>
		/// Closes at once when there is no ticket data or no ticket is within a day of expiry;
		/// otherwise it shows the caution popup at most once per two hours.
		/// </summary>
		private void CheckGachaTicket()
		{
			var tickets= CurrencyBar.SharedInstance.GachaTicketList; //ガチャチケット利用データ

			if (tickets == null) {
				Debug.LogWarning ("チケット未実装:v" + Application.version);
				PopupClose ();
				Destroy (gameObject);
				return;
			}

			bool isNeed = tickets.Any ((ticket) => {
				var expire_date = ticket.expire_date.UnixToDateTime (); 
				var td = expire_date - DateTime.Now; 
				// TimeSpan.Days truncates toward zero, so a ticket expiring in 23 hours gives 0
				// and counts, an expired one gives 0 or less and counts, and one 30 hours away
				// gives 1 and does not.
				return 1 > td.Days;  
			}); 

			if (!isNeed) {
				PopupClose ();
				Destroy (gameObject);
				return;
			}
			// 2 時間に 1 回だけ表示する。
			var nowDate = DateTime.Now;
			bool isNeedPopPup = true;

			if ( PlayerPrefs.HasKey(PPKEY_TICKET_POPUP) ) {
				DateTime lastPopPopupTime = UnixAndDateTimeExtention.UnixToDateTime ((uint)PlayerPrefs.GetInt (PPKEY_TICKET_POPUP)); 

				// Example: last shown at 10:00 and now 11:30 gives 1.5 hours, which is not above
				// 2, so no popup is shown and the object closes.
				isNeedPopPup = 2.0f < (nowDate - lastPopPopupTime).TotalHours;
			}

			if( isNeedPopPup ) { 

				// The time is saved before the popup is shown, so the two-hour window starts
				// however the player answers.
				PlayerPrefs.SetInt(PPKEY_TICKET_POPUP,(int)nowDate.ToUnixTime());

				var popup = SpritePopup.Show( this.transform );	
				popup.Depth = DEFAULT_DEPTH + 1;
				popup.PopupType = PopupType.OK_Cancel;
				popup.Sprite = Resources.Load<Sprite> ( TEXTURE_PATH_CAUTION_TICKET );
				// OK fades out and loads the Gacha scene; this handler raises no PopupClose and
				// does not destroy the object.
				popup.OnClickOk += delegate() { 
                    SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(
                    ()=> {
                        CLifeSceneManager.LoadScene("Gacha"); 
                    });
				};
				popup.OnClickCancel += delegate() { 
					PopupClose();
					Destroy(gameObject);
				};
			}else {
				PopupClose();
				Destroy(gameObject);
			}
		}

		void GetStepCount()
		{
			// RequestInfoGetPopupList is the completion callback, so notices follow the step count
			// update.
			StartCoroutine (RequestStepCountProc (RequestInfoGetPopupList));
		}

		IEnumerator RequestStepCountProc(Action didLoad)
		{   
			// Polls once per frame until the step counter is ready; the coroutine stops if this
			// object is destroyed first.
			while (!StepCountRequest.IsReady) { yield return null; } 

			StepCountRequest req = StepCountRequest.SharedInstance;
				
			// 通信する必要はなかった
			req.CheckNeedUpdateInfo ( (bool bNeed) => { 
				// If no update is needed the callback runs at once; otherwise the count is sent,
				// the status is refreshed and rewards are shown before it runs.
				if ( !bNeed ) {
						if ( didLoad != null ) { didLoad(); }
					return;
				}

					// 歩数更新
					req.RequestUpdateStepCount( ( List<WalkRewardItemData> resItem, CoinGainData resCoin ) => { 
						
						// 取得情報を回収した分、状態更新
						req.UpdateStatus ( (bool bSuccess) => { 
							// A failed status refresh still calls didLoad, so the chain continues
							// without showing rewards.
							if (!bSuccess) {
								Debug.LogError ( "歩数ステータス更新失敗" );
								if ( didLoad != null ) { didLoad(); }
								return;
							}

							// 何も無いのであればなにもしない。
							if ((resCoin == null) && (resItem == null)) {
								if ( didLoad != null ) { didLoad(); }

							} else if (resCoin == null) {
								// Items but no coins: the reward popup is shown, and didLoad runs
								// when it closes.
								StepCount.View_WalkRewardPopup.Create ( resItem , () => {

									// 終了通知
									if ( didLoad != null ) { didLoad(); }
								});

								// コインが入ってる場合

							} else {  
								// コイン獲得通知を表示
								View_GainCoinPopup.Create ( "歩数計で\nコインを獲得しました", ( int )resCoin.gain_count, () => { 
									
									// アイテムがあるなら、それを表示
									if ( resItem != null ) {
										// Items are shown only after the coin popup closes, so the
										// two popups never overlap.
										StepCount.View_WalkRewardPopup.Create ( resItem , () => {	

											// 終了通知
											if ( didLoad != null ) { didLoad(); }
										});
									} else { 
										if ( didLoad != null ) { didLoad(); }
									}
								} );

								// The currency bar is updated as soon as the coin popup is
								// created, not when it closes.
								CurrencyBar.SharedInstance.UpdateFrom ( resCoin ); 
							}
						});
					
					});

			});

		}

		/// <summary>
		/// お詫びプレゼントアイテム判別
		/// </summary>
		public IEnumerator MandatoryDistTextureSetting()
		{
			// Two passes over the gift list, first the title sprites and then the item sprites,
			// each waiting for one download at a time.
			string url = string.Empty;
			int ver = 0;
			string bundleName = string.Empty;
			for (int count = 0; count < mandatoryDistDataList.Length; count++) {
				// An empty filename uses poupTitleSprite; any other name is fetched from the
				// image/bonus folder on the download server.
				if (mandatoryDistDataList [count].filename == string.Empty) {
					mandatoryTitleSprite.Add (poupTitleSprite);
				} else {
					WWW www = new WWW(StaticManager.dlServerURL + "image/bonus/" + mandatoryDistDataList [count].filename);
					using (www) {
						yield return www;
						Texture2D tex = www.texture;
						Rect rec = new Rect (0, 0, tex.width, tex.height);
						mandatoryTitleSprite.Add (Sprite.Create (tex, rec, Vector2.zero));
					}
				}
			}

			for( int mCount = 0; mCount < mandatoryDistDataList.Length; mCount++){
				// Types 3 and 4 use the built-in gem and coin sprites with no download.
				if (mandatoryDistDataList [mCount].item_list.type == 3) {
					mandatorySprite.Add (gemSprite);
					continue;
				}
				if (mandatoryDistDataList [mCount].item_list.type == 4) {
					mandatorySprite.Add (coinSprite);
					continue;
				}

				url = StaticManager.GetItemImageURL(mandatoryDistDataList[mCount].item_list);
				// bundle_version is the cache version, so a new version downloads again instead of
				// reusing the cached bundle.
				ver = (int)(mandatoryDistDataList [mCount].item_list.bundle_version);

				// Type 18 assets carry a ticket_ prefix; other types use item_id plus _disp.
				if (mandatoryDistDataList [mCount].item_list.type != 18) {
					bundleName = mandatoryDistDataList [mCount].item_list.item_id + "_disp";
				} else {
					bundleName = "ticket_" + mandatoryDistDataList [mCount].item_list.item_id + "_disp";
				}
						
				WWW www = WWW.LoadFromCacheOrDownload (url, ver);
				using (www) {
					yield return www;
					if (www.error == null) {
						AssetBundle bundle = www.assetBundle;
						Texture2D tex = bundle.LoadAsset(bundleName) as Texture2D;
						Rect rec = new Rect(0,0,tex.width,tex.height);
						tex.filterMode = FilterMode.Bilinear;
						mandatorySprite.Add(Sprite.Create(tex,rec,Vector2.zero));
						// Unload(false) frees the bundle but keeps the loaded texture that the
						// sprite uses.
						bundle.Unload (false);
					}else{
						// The fallback keeps the list aligned with the gift list.
						mandatorySprite.Add (gemSprite);
					}
				}
			}
			NextPopup ();
		}

		/// <summary>
		/// ログインスタンプアイテム判別
		/// </summary>
		public IEnumerator LoginStampTextureSetting(LoginStampData loginStampData)
		{
			// Creates the slot's list fresh; it receives one entry per item_list element.
			loginStampSprite [bonusNumber] = new List<Sprite> ();

			string url = string.Empty;
			int ver = 0;
			string bundleName = string.Empty;

			// Type 2 downloads its title image into loginStampPopupTitleSprite, which
			// NextLoginStamp passes to spotPopup.
			if (loginStampData.type == 2) {
				WWW www = new WWW(StaticManager.dlServerURL + "image/bonus/bonus_title_" + loginStampData.login_stamp_id + ".png");
				using (www) {
					yield return www;
					Texture2D tex = www.texture;
					Rect rec = new Rect (0, 0, tex.width, tex.height);
					loginStampPopupTitleSprite = Sprite.Create (tex, rec, Vector2.zero);
				}
			}

			// Type 3 loads its background bundle at fixed version 1 straight into dailyPopup, with
			// errorSprite shown there if the download fails.
			if (loginStampData.type == 3) {
				url = StaticManager.bundleURL + "bonus/v1/stamp_" + loginStampData.login_stamp_id;
				ver = 1;
				bundleName = "stamp_" + loginStampData.login_stamp_id;
				WWW www = WWW.LoadFromCacheOrDownload (url, ver);
				using (www) {
					yield return www;
					if (www.error == null) {
						Debug.Log ("errorNull");
						AssetBundle bundle = www.assetBundle;
						Texture2D tex = bundle.LoadAsset (bundleName) as Texture2D;
						Rect rec = new Rect (0, 0, tex.width, tex.height);
						tex.filterMode = FilterMode.Bilinear;
						dailyPopup.baseBgSprite.sprite2D = Sprite.Create (tex, rec, Vector2.zero);
						bundle.Unload (false);
					} else {
						dailyPopup.baseBgSprite.sprite2D = errorSprite;
					}
				}
			}

			for (int itemCount = 0; itemCount < loginStampData.item_list.Length; itemCount++) {
				// Null items get a null placeholder so sprite positions match item_list positions.
				if (loginStampData.item_list [itemCount] == null) {
					loginStampSprite [bonusNumber].Add (null);
					continue;
				}

				if (loginStampData.item_list [itemCount].type == 3) {
					loginStampSprite [bonusNumber].Add (gemSprite);
					continue;
				}
				if (loginStampData.item_list [itemCount].type == 4) {
					loginStampSprite [bonusNumber].Add (coinSprite);
					continue;
				}

				// Types 11, 12 and 18 build their URL from the avatar, interior and ticket folders
				// with bundle_version in the path.
				switch (loginStampData.item_list [itemCount].type) {
				case 11:
					url = StaticManager.bundleURL + "avatar/" + "v" + loginStampData.item_list [itemCount].bundle_version + "/avatar_" + loginStampData.item_list [itemCount].item_id + "_disp";
					break;
				case 12:
					url = StaticManager.bundleURL + "interior/" + "v" + loginStampData.item_list [itemCount].bundle_version + "/interior_" + loginStampData.item_list [itemCount].item_id + "_disp";
					break;
				case 18:
					url = StaticManager.bundleURL + "ticket/" + "v" + loginStampData.item_list [itemCount].bundle_version + "/ticket_" + loginStampData.item_list [itemCount].item_id;
					break;
				}
						
						
				ver = (int)(loginStampData.item_list [itemCount].bundle_version);

				if (loginStampData.item_list [itemCount].type != 18) {
					bundleName = loginStampData.item_list [itemCount].item_id + "_disp";
				} else {
					bundleName = "ticket_" + loginStampData.item_list [itemCount].item_id + "_disp";
				}

				WWW www = WWW.LoadFromCacheOrDownload (url, ver);
				using (www) {
					yield return www;
					if (www.error == null) {
						AssetBundle bundle = www.assetBundle;
						Texture2D tex = bundle.LoadAsset (bundleName) as Texture2D;
						Rect rec = new Rect (0, 0, tex.width, tex.height);
						tex.filterMode = FilterMode.Bilinear;
						loginStampSprite [bonusNumber].Add (Sprite.Create (tex, rec, Vector2.zero));
						bundle.Unload (false);
					} else {
						// errorSprite keeps the list the same length as item_list.
						loginStampSprite [bonusNumber].Add (errorSprite);
					}
				}
			}
			// The stamp is shown only after all of its downloads have finished.
			NextLoginStamp ();
		}

        //--------------------------------------
    }
}
