/*
 * Builds the NGUI menu for the Home, Room or Garden scene and routes its button clicks to scene
 * loads, popups and server requests. Show creates the instance, and CreateMenu must then run once:
 * it picks the camera for touch raycasts, anchors the five containers to the UIRoot, creates the
 * scene's menu parts, wires their events and requests global state. Each successful global-state
 * response updates the left, special, right-top and footer menus and is then passed to
 * OnReceivedGlobalState. The same request runs again on resume from background and when the gem
 * bar closes. Visit requests set StaticManager.roomUserId before loading Room, and server errors
 * end in a popup whose OK returns to Title.
 */
using Common.Purchase;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Common
{

	/// <summary>
	/// 各メニュー用のスクリプトまとめ
	/// ボタン押した後の画面遷移やポップアップ表示のためのメソッドがまとめる
	/// </summary>
	public class MenuManager : MonoBehaviour, IPoolReceiver
	{
		/// <summary>
		/// Resources path loaded by Show; the prefab's root must carry a MenuManager component for
		/// Resources.Load&lt;MenuManager&gt; to return it.
		/// </summary>
		private const string _PREFAB_PATH = "Prefabs/Common/Menu/Menu";

		public const string PPKEY_DIET_LAST_UPDATE = "DIET_LAST_UPDATE";

		/// <summary>
		/// PlayerPrefs key whose presence means the random-visit preference popup has been
		/// answered; it is written only after the option update succeeds, so a failed update shows
		/// the popup again on the next random visit.
		/// </summary>
		private const string _PPKEY_INITIAL_USE_FLAG = "INITIAL_USE_FLAG";

		/// <summary>
		/// Shown on the first random visit; OK sends preference 1 and Cancel sends 0, and both then
		/// continue to the random visit request.
		/// </summary>
		private const string _TEXT_FIRST_RANDOM_VISIT = "ランダム訪問\n\n他の人の家に訪問して\n水やりをしてみましょう♪\n\n同時期に始めた人の家への\n訪問を優先しますか？\n※設定はいつでも変更できます";
		/// <summary>
		/// Shown when a friend cruise response has no user or its handling throws.
		/// </summary>
		private const string _TEXT_FAILED_FRIEND_VISIT = "訪問できる友だちがいません";
		/// <summary>
		/// Shown when a successful random-visit response has an empty user_list.
		/// </summary>
		private const string _TEXT_FAILED_RANDOM_VISIT = "お部屋が見つかりません";
		private const string _TEXT_FAILED_WATERING_VISIT = "該当するユーザーがいません";

		/// <summary>
		/// Screen-edge containers anchored to the UIRoot in CreateMenu; Home puts both side menus
		/// in CT, Room uses LT and RB, and every scene puts the footer in CB.
		/// </summary>
		[SerializeField]
		private UIWidget containerLT;
		[SerializeField]
		private UIWidget containerCT;
		[SerializeField]
		private UIWidget containerRT;
		[SerializeField]
		private UIWidget containerRB;
		[SerializeField]
		private UIWidget containerCB;

		/// <summary>
		/// Each event starts with an empty handler, so raising it needs no null check.
		/// </summary>
		public event EventHandler OnClickDiet = (sender, e) => { };
		public event EventHandler OnClickOmikuji = (sender, e) => { };
		public event EventHandler OnClickDance = (sender, e) => { };
		public event EventHandler OnClickCamera = (sender, e) => { };
		public event EventHandler OnClickRoomPost = (sender, e) => { };
		public event EventHandler OnClickHide = (sender, e) => { };
		/// <summary>
		/// Raised after every successful global-state response, once the menus have been updated;
		/// it starts null, so it is invoked with ?.
		/// </summary>
		public event Action<Data.MenuGetGlobalStateReceive> OnReceivedGlobalState = null;


		/// <summary>
		/// Gate for footer clicks; cleared when a cruise request starts and set again in its
		/// OnDone, so a second tap cannot send a second request while one is pending.
		/// </summary>
		private bool _IsAllowButton { get; set; } = true;


		/// <summary>
		/// Set by _CreateMenuParts per scene: the footer in all three scenes, LeftMenu in Home and
		/// Room, RightTopMenu only in Home, RightBottomMenu only in Room. The rest stay null, which
		/// is why later calls use ?.
		/// </summary>
		private FooterMenu _FooterMenu { get; set; }
		private LeftMenu _LeftMenu { get; set; }
		private RightTopMenu _RightTopMenu { get; set; }
		private RightBottomMenu _RightBottomMenu { get; set; }

		/// <summary>
		/// Highest-depth active camera whose culling mask includes this object's layer; when none
		/// is found, the touch handlers are never attached.
		/// </summary>
		private Camera _Camera { get; set; }
		private UIPlaySound _ButtonSE { get; set; }

		/// <summary>スペシャルメニュー </summary>
		private SpecialMenu _SpecialMenu { get { return this._LeftMenu?.SpecialMenu; } }
		/// <summary>進行中イベント数ボタン </summary>
		private RunningEventCountButton _RunningEventCountButton { get { return this._RightTopMenu?.RunningEventCountButton; } }

		/// <summary>操作入力管理 </summary>
		private Room.InputManager _InputManager = new Room.InputManager();
		/// <summary>タッチ中フラグ </summary>
		private bool _IsTouch { get; set; }
		/// <summary>一時停止フラグ </summary>
		public bool IsSuspended { get; set; }

		#region Monobehaviour functions

		/// <summary>
		/// Touch events are raised only from this per-frame pump, and only once CreateMenu has
		/// subscribed to them.
		/// </summary>
		private void Update()
		{
			this._InputManager.Update();
		}

		private void OnApplicationPause(bool pauseStatus)
		{
			// バックグラウンドからの復帰時にUpdateBatch
			if (!pauseStatus && Application.internetReachability != NetworkReachability.NotReachable)
			{
				// Runs only on resume (pauseStatus false) and only with some network reachability;
				// going to the background does nothing.
				this.UpdateBatch();
			}
		}

		#endregion

		/// <summary>
		/// メニュー外のタッチでサブメニューを閉じます
		/// </summary>
		/// <remarks>
		/// タッチダウン検知時にRaycastがFooterMenuにヒットしない場合、
		/// 展開中のサブメニューを閉じます。
		/// </remarks>
		private void _InputManager_OnTouchBegan(int touchCount, int index, int fingerId, Vector2 position)
		{
			// _IsTouch limits the hit test to the first finger down; further touches are ignored
			// until the touch-end handler clears the flag.
			if (!this._IsTouch)
			{
				this._IsTouch = true;

				// 画面を押した際に、ヒットしたオブジェクトを探索する
				var hits = Room.CameraExt.RaycastAll(this._Camera, position);

				// 重なるものがないかチェックおよび
				// メニューボタンを押したかをチェック
				bool isButton = false;
				// A hit counts as a menu tap when its collider has a FooterMenu ancestor, so taps
				// on the footer keep sub-menus open while taps anywhere else, empty space
				// included, close them.
				foreach (var target in hits)
				{
					var footer = target.collider.GetComponentInParent<FooterMenu>();
					if (footer != null)
					{
						isButton = true;
						break;
					}
				}

				// 指定のオブジェクトをクリックしていないならメニューを閉じる
				if (!isButton)
				{
					this.CloseAllSubMenu();
				}
			}
		}

		private void _InputManager_OnTouchEnded(int touchCount, int index, int fingerId, Vector2 position)
		{
			// Keeps the flag only while touchCount is above 1: with touchCount 2, 1 < 2 keeps it
			// set; with touchCount 1 it is cleared. The &= can never set the flag.
			this._IsTouch &= 1 < touchCount;
		}


		#region Public Methods.

		/// <summary>
		/// メニューの作成
		/// </summary>
		public void CreateMenu(GemBar gemBar = null)
		{
			// シーン取得
			string activeSceneName = SceneManager.GetActiveScene().name;

			// メニューを描画するカメラの取得
			_Camera = FindObjectsOfType<Camera>().Where(x => x.isActiveAndEnabled && (x.cullingMask & (1 << gameObject.layer)) != 0).OrderByDescending(x => x.depth).FirstOrDefault();
			// Each call subscribes again, so a second CreateMenu would run every touch handler
			// twice.
			if (_Camera != null)
			{
				this._InputManager.OnTouchBegan += this._InputManager_OnTouchBegan;
				this._InputManager.OnTouchEnded += this._InputManager_OnTouchEnded;
				// Cancelled and pause-cancelled touches reuse the end handler, so _IsTouch cannot
				// stay set after an interrupted touch.
				this._InputManager.OnTouchCanceled += this._InputManager_OnTouchEnded;
				this._InputManager.OnTouchCanceledPause += this._InputManager_OnTouchEnded;
			}


			//サイズヒットのためのアンカー
			var rootObj = gameObject.GetComponentInParent<UIRoot>().gameObject;
			// Anchoring every container to the UIRoot makes the menus follow the screen edges at
			// any resolution.
			this.containerLT.SetAnchor(rootObj);
			this.containerCT.SetAnchor(rootObj);
			this.containerRT.SetAnchor(rootObj);
			this.containerRB.SetAnchor(rootObj);
			this.containerCB.SetAnchor(rootObj);

			// GemBarを閉じたときにメニューアイテムの情報を更新
			if (gemBar != null)
			{
				// Plain assignment replaces any earlier OnClosed handler on the gem bar.
				gemBar.OnClosed = this.UpdateBatch;
			}

			// Parts must be created before the registrations below, which read _FooterMenu,
			// _SpecialMenu and _RunningEventCountButton.
			this._CreateMenuParts(activeSceneName);

			this._RegisterFooterMenuEvents(activeSceneName);
			this._RegisterSpecialMenuEvents();
			this._RegisterRunningEventCountButtonEvents();

			// メニューアイテムの情報を更新
			this.UpdateBatch();
		}

		/// <summary>
		/// シーンごとのメニューの作成
		/// </summary>
		private void _CreateMenuParts(string activeSceneName)
		{
			// Any scene name other than these three creates no menu parts.
			switch (activeSceneName)
			{
				case "Home":
					this._FooterMenu = FooterMenu.Show(MenuType.Home, this.containerCB.gameObject.transform);
					this._LeftMenu = LeftMenu.Show(this.containerCT.transform);
					this._RightTopMenu = RightTopMenu.Show(this.containerCT.transform);
					// On Home both menus share the top-centre container and are offset to x −260
					// and x 260, both at y −320.
					this._LeftMenu.transform.SetLocalPositionXY(-260, -320);
					this._RightTopMenu.transform.SetLocalPositionXY(260, -320);
					break;
				case "Room":
					// roomIsMyRoom chooses between own and friend footers, and the same type
					// configures the right-bottom buttons.
					var roomFooterType = StaticManager.roomIsMyRoom ? MenuType.MyRoom : MenuType.FriendRoom;
					this._FooterMenu = FooterMenu.Show(roomFooterType, this.containerCB.gameObject.transform);
					this._LeftMenu = LeftMenu.Show(this.containerLT.transform);
					this._RightBottomMenu = RightBottomMenu.Show(this.containerRB.transform);
					this._RightBottomMenu.SetButton(roomFooterType);
					// Forwards the right-bottom clicks with this manager as sender.
					this._RightBottomMenu.OnClickDance += (sender, e) => { this.OnClickDance(this, e); };
					this._RightBottomMenu.OnClickCamera += (sender, e) => { this.OnClickCamera(this, e); };
					this._RightBottomMenu.OnClickHide += (sender, e) => { this.OnClickHide(this, e); };
					break;
				case "Garden":
					var gardenFooterType = StaticManager.roomIsMyRoom ? MenuType.MyGarden : MenuType.FriendGarden;
					this._FooterMenu = FooterMenu.Show(gardenFooterType, this.containerCB.gameObject.transform);
					break;
			}
		}

		/// <summary>
		/// フッターメニューのイベント登録
		/// </summary>
		/// <param name="activeSceneName">現在のシーン名</param>
		private void _RegisterFooterMenuEvents(string activeSceneName)
		{
			// One handler serves every footer button: ClickMenuIndex selects the main button and
			// ClickSubMenuIndex the sub item. activeSceneName is fixed when the handler is
			// registered.
			this._FooterMenu.OnClickButton += (sender, e) =>
			{
				// Drops every click while a cruise request is pending.
				if (!this._IsAllowButton)
				{
					return;
				}

				FooterMenu menu = sender as FooterMenu;
				int mainMenuIndex = menu.ClickMenuIndex;
				int subMenuIndex = menu.ClickSubMenuIndex;
				switch (mainMenuIndex)
				{
					case 0:
						switch (subMenuIndex)
						{
							case 0:
								//マイルームorホームへ
								if (activeSceneName == "Home")
								{
									//ホームボタンならマイルーム
									StaticManager.roomUserId = StaticManager.userID;
									// From Home this button leads to the player's own room, so
									// roomUserId is set to the player's id before loading.
									this._LoadScene("Room");
								}
								else
								{
									//マイルームボタンならホーム
									this._LoadScene("Home");
								}
								break;
							case 1:
								// マイガーデンへ
								this._LoadScene(activeSceneName == "Garden" ? "Room" : "Garden");
								break;
							case 2:
								// ランダム訪問
								if (PlayerPrefs.HasKey(_PPKEY_INITIAL_USE_FLAG))
								{
									// After the first use, the request runs inside the fade, and
									// the fade is ended only by the response handler, either by
									// loading Room or by fading out.
									SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() => this._RequestUserGetRandomVisit());
								}
								else
								{
									var popup = Popup.Show(_TEXT_FIRST_RANDOM_VISIT, PopupType.OK_Cancel);
									// Both choices send the preference and then request a random
									// visit under the same fade.
									popup.OnClickOk += () => SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() => this._RequestUserOptionUpdateExecute(1));
									popup.OnClickCancel += () => SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() => this._RequestUserOptionUpdateExecute(0));
								}
								break;
							case 3:
								// ランダムフレンド
								this._ButtonSE = this._FooterMenu.buttonList[0].gameObject.GetComponent<UIPlaySound>();
								this._ButtonSE.Play();
								this._IsAllowButton = false;

								this._RequestCruiseGetNextFriend();
								break;
							case 4:
								// 巡回水やりへ行く.
								this._ButtonSE = this._FooterMenu.buttonList[0].gameObject.GetComponent<UIPlaySound>();
								this._ButtonSE.Play();
								this._IsAllowButton = false;

								this._RequestCruiseGetNextWateringUser();
								break;
							case 5:
								// マイルームへ
								StaticManager.roomUserId = StaticManager.userID;
								this._LoadScene("Room");
								break;
						}
						break;
					case 1:
						switch (subMenuIndex)
						{
							case 0:
								// 自分のノートへ
								Note.LoadOtherUserID.otherUserID = 0;
								Note.LoadOtherUserID.otherUserFlag = 0;
								Note.LoadOtherUserID.otherUserTab = 0;
								Note.ToNoteSceneParam.data = new Note.NoteParamUser(0, Note.NoteTabType.Timeline);
								this._LoadScene("Note");
								break;
							case 1:
								//挨拶履歴へ
								Note.LoadOtherUserID.otherUserID = 0;
								Note.LoadOtherUserID.otherUserFlag = 0;
								Note.LoadOtherUserID.otherUserTab = 1;
								Note.ToNoteSceneParam.data = new Note.NoteParamUser(0, Note.NoteTabType.Greeting);
								this._LoadScene("Note");
								break;
							case 2:
								//友達一覧へ
								this._LoadScene("FriendList");
								break;
							case 3:
								// いつの間に履歴 
								this._LoadScene("WaterHistory");
								break;
							case 4:
								// トーク 
								this._LoadScene("Talk");
								break;
							case 5:
								// アバター投稿 
								this.OnClickRoomPost?.Invoke(this, EventArgs.Empty);
								break;
						}
						break;
					case 2:
						switch (subMenuIndex)
						{
							case 0:
								//自分のタブ
								StaticManager.menuNoteSquareParam = 0;
								break;
							case 1:
								//お知らせのタブ
								StaticManager.menuNoteSquareParam = 1;
								break;
							case 2:
								//新着のタブ
								StaticManager.menuNoteSquareParam = 2;
								break;
						}
						this._LoadScene("NoteSquare");
						break;
					case 3:
						switch (subMenuIndex)
						{
							case 0:
								//着せ替え
								this._LoadScene("Closet");
								break;
							case 1:
								//インテリアチェンジ
								this._LoadScene("RoomLayout");
								break;
						}
						break;
					case 4:
						// The shop button ignores the sub index.
						this._LoadScene("ShopPortal");
						break;
				}
			};
		}

		/// <summary>
		/// スペシャルメニューのイベント登録
		/// </summary>
		private void _RegisterSpecialMenuEvents()
		{
			// SpecialMenu belongs to LeftMenu, so it is absent in Garden; the campaign button is
			// linked to the gem shop only if CurrencyBar.SharedInstance exists when this runs.
			if (this._SpecialMenu != null)
			{
				if (CurrencyBar.SharedInstance != null)
				{
					this._SpecialMenu.OnClickCampaignButton += CurrencyBar.SharedInstance.OpenGemShop;
				}
				if (this._RunningEventCountButton != null)
				{
					// The running-event button lives in RightTopMenu, so this link is made only on
					// Home.
					this._SpecialMenu.OnSetupRunningEventCountButton += this._RunningEventCountButton.Setup;
				}
			}
		}

		/// <summary>
		/// 進行中イベント数ボタンのイベント登録
		/// </summary>
		private void _RegisterRunningEventCountButtonEvents()
		{
			if (this._RunningEventCountButton != null)
			{
				this._RunningEventCountButton.Click += this._RunningEventCountButton_Click;
			}
		}

		/// <summary>
		/// メニューアイテムの報酬情報を更新
		/// ※バックグラウンドからの復帰時やかぎづめ更新時などに呼ばれることを想定
		/// </summary>
		public void UpdateBatch()
		{
			// Each call sends its own request, and every response updates the menus, so the last
			// response to arrive is what the menus show.
			this._RequestMenuGetGlobalState();
		}

		#endregion



		#region Private Methods.

		/// <summary>
		/// いろいろな玄関グローバルステート情報取得リクエスト
		/// </summary>
		private void _RequestMenuGetGlobalState()
		{
			var client = new WWWClient(this, StaticManager.URL_MENU_GET_GLOBAL_STATE, false);

			var send = new Data.MenuGetGlobalStateSend();
			// Every request in this class sends its payload encrypted under the "crypt" field and
			// decrypts the reply in its OnDone handler.
			client.AddData("crypt", WWWEncryption.EncryptWWW(send));
			client.OnDone = this._RequestMenuGetGlobalState_OnDone;
			client.Request();
		}

		/// <summary>
		/// いろいろな玄関グローバルステート情報取得完了
		/// </summary>
		/// <param name="www">Www.</param>
		private void _RequestMenuGetGlobalState_OnDone(WWW www)
		{
			Data.MenuGetGlobalStateReceive resultData = WWWEncryption.DecryptWWW<Data.MenuGetGlobalStateReceive>(www.text);

			// A non-success result is ignored without a popup, and the badges keep their previous
			// values.
			if (resultData.result != StaticManager.WWW_STATUS_SUCCESS)
			{
				return;
			}

			// Each menu exists only in some scenes, hence the null-conditional calls.
			this._LeftMenu?.Update_Quest(resultData);
			this._LeftMenu?.Update_PanelQuest(resultData);
			this._SpecialMenu?.Setup(resultData);

			this._RightTopMenu?.UpdateBadge(resultData);
			this._FooterMenu?.UpdateBadge(resultData);

			this.OnReceivedGlobalState?.Invoke(resultData);
		}

		/// <summary>
		/// 進行中イベント数ボタンがクリックされた
		/// </summary>
		private void _RunningEventCountButton_Click(RunningEventType eventType, string eventId)
		{
			switch (eventType)
			{
				// A Claming event opens EventDig at page 1 for that event id; Synthesis goes to
				// the player's own Garden; other event types do nothing.
				case RunningEventType.Claming:
					StaticManager.eventDigId = eventId;
					StaticManager.eventDigPage = 1;
					this._LoadScene("EventDig");
					break;
				case RunningEventType.Synthesis:
					StaticManager.roomUserId = StaticManager.userID;
					this._LoadScene("Garden");
					break;
			}
		}

		/// <summary>
		/// ランダム訪問リクエスト
		/// </summary>
		private void _RequestUserGetRandomVisit()
		{
			var client = new WWWClient(this, StaticManager.URL_USER_GET_RANDOM_VISIT, false);

			var send = new Data.UserGetRandomVisitSend();
			client.AddData("crypt", WWWEncryption.EncryptWWW(send));
			client.OnDone = this._RequestUserGetRandomVisit_OnDone;
			client.Request();
		}

		/// <summary>
		/// ランダム訪問リクエスト完了
		/// </summary>
		/// <param name="www">Www.</param>
		private void _RequestUserGetRandomVisit_OnDone(WWW www)
		{
			Data.UserGetRandomVisitReceive resultData = WWWEncryption.DecryptWWW<Data.UserGetRandomVisitReceive>(www.text);

			if (resultData.result == StaticManager.WWW_STATUS_SUCCESS)
			{
				// A success with an empty list ends the fade and shows the fixed text; otherwise
				// the first user in the list is visited.
				if (resultData.user_list.Length == 0)
				{
					Popup.Show(_TEXT_FAILED_RANDOM_VISIT, PopupType.OK);
					SingletonMonoBehaviour<LoadingManager>.Instance.FadeOut();
				}
				else
				{
					//roomIdは、ユーザーのユーザーidを取得する。
					StaticManager.roomUserId = resultData.user_list[0].user_id;
					// Loads directly rather than through _LoadScene because the fade started
					// before the request is still active.
					CLifeSceneManager.LoadScene("Room");
				}
			}
			else if (resultData.result == StaticManager.WWW_STATUS_ROOM_NOTFOUND)
			{
				//部屋が見つからなかった時
				Popup.Show(resultData.message, PopupType.OK);
				// Room-not-found shows the server's own message rather than the fixed text.
				SingletonMonoBehaviour<LoadingManager>.Instance.FadeOut();
			}
			else
			{
				// Any other result ends the fade and shows the error popup that leads to Title.
				SingletonMonoBehaviour<LoadingManager>.Instance.FadeOut();
				this._GoToTitle(resultData.result, resultData.message);
			}
		}

		/// <summary>
		/// ユーザー　お部屋訪問優先設定変更リクエスト
		/// </summary>
		/// <param name="prefer_close_start_flag">Prefer close start flag.</param>
		private void _RequestUserOptionUpdateExecute(uint prefer_close_start_flag)
		{
			var client = new WWWClient(this, StaticManager.URL_USER_OPTION_UPDATE_EXECUTE, false);

			// The flag travels inside update_list of the send object.
			var   prefer_close_start_flag_data = new Data.UpdateListUserOptionRandomVisit();
			prefer_close_start_flag_data.prefer_close_start_flag = prefer_close_start_flag;
			var send = new Data.UserOptionUpdateExecuteSendRandomVisit();
			send.update_list = prefer_close_start_flag_data;
			client.AddData("crypt", WWWEncryption.EncryptWWW(send));
			client.OnDone = this._RequestUserOptionUpdateExecute_OnDone;
			client.Request();
		}

		/// <summary>
		/// ユーザー　お部屋訪問優先設定変更完了
		/// </summary>
		/// <param name="www">Www.</param>
		private void _RequestUserOptionUpdateExecute_OnDone(WWW www)
		{
			Data.UserOptionUpdateExecuteReceive resultData = WWWEncryption.DecryptWWW<Data.UserOptionUpdateExecuteReceive>(www.text);

			if (resultData.result == StaticManager.WWW_STATUS_SUCCESS)
			{
				// Storing the key here means the first-use popup is skipped from now on.
				PlayerPrefs.SetInt(_PPKEY_INITIAL_USE_FLAG, 1);
				// Continues to the random visit without a new fade, since the click handler's fade
				// is still active.
				this._RequestUserGetRandomVisit();
			}
			else
			{
				SingletonMonoBehaviour<LoadingManager>.Instance.FadeOut();
				this._GoToTitle(resultData.result, resultData.message);
			}
		}

		/// <summary>
		/// 巡回訪問(なかよし先取得)のリクエスト
		/// </summary>
		private void _RequestCruiseGetNextFriend()
		{
			var client = new WWWClient(this, StaticManager.URL_CRUISE_GET_NEXT_FRIEND, false);

			var send = new Data.CruiseGetNextFriendSend();
			client.AddData("crypt", WWWEncryption.EncryptWWW(send));
			client.OnDone = this._RequestCruiseGetNextFriend_OnDone;
			client.Request();
		}

		/// <summary>
		/// 巡回訪問(なかよし先取得)のリクエスト完了
		/// </summary>
		/// <param name="www">Www.</param>
		private void _RequestCruiseGetNextFriend_OnDone(WWW www)
		{
			try
			{
				// Failures in decoding or in _CommonVisit are caught and shown as the friend
				// failure popup.
				Data.CruiseGetNextFriendReceive resultData = WWWEncryption.DecryptWWW<Data.CruiseGetNextFriendReceive>(www.text, false);

				this._CommonVisit(resultData, resultData.user_data, _TEXT_FAILED_FRIEND_VISIT);
			}
			catch (Exception e)
			{
				Debug.Log(e.Message);
				Popup.Show(_TEXT_FAILED_FRIEND_VISIT, PopupType.OK);
			}
			// Re-enabled on every path, including after a Room load has been started.
			this._IsAllowButton = true;
		}

		/// <summary>
		/// 巡回訪問(水やり先取得)のリクエスト
		/// </summary>
		private void _RequestCruiseGetNextWateringUser()
		{
			var client = new WWWClient(this, StaticManager.URL_CRUISE_GET_NEXT_WATERING_USER, false);

			var send = new Data.CruiseGetNextWateringUserSend();
			client.AddData("crypt", WWWEncryption.EncryptWWW(send));
			client.OnDone = this._RequestCruiseGetNextWateringUser_OnDone;
			client.Request();
		}

		/// <summary>
		/// 巡回訪問(水やり先取得)のリクエスト完了
		/// </summary>
		/// <param name="www">Www.</param>
		private void _RequestCruiseGetNextWateringUser_OnDone(WWW www)
		{
			try
			{
				Data.CruiseGetNextWateringUserReceive resultData = WWWEncryption.DecryptWWW<Data.CruiseGetNextWateringUserReceive>(www.text, false);

				// Same flow as the friend cruise, differing only in the response type and failure
				// text.
				this._CommonVisit(resultData, resultData.user_data, _TEXT_FAILED_WATERING_VISIT);
			}
			catch (Exception e)
			{
				Debug.Log(e.Message);
				Popup.Show(_TEXT_FAILED_WATERING_VISIT, PopupType.OK);
			}
			this._IsAllowButton = true;
		}

		/// <summary>
		/// ランダム訪問のうち、共通する部分
		/// </summary>
		/// <param name="resultData">Result data.</param>
		/// <param name="user_data">User data.</param>
		/// <param name="failedText">Failed text.</param>
		private void _CommonVisit(Data.BaseReceive resultData, Data.UserData user_data, string failedText)
		{
			// Shared by both cruise handlers: a success with null user_data means nobody to visit;
			// any other result goes to the error popup.
			if (resultData.result == StaticManager.WWW_STATUS_SUCCESS)
			{
				if (user_data == null)
				{
					Popup.Show(failedText, PopupType.OK);
				}
				else
				{
					StaticManager.roomUserId = user_data.user_id;
					this._LoadScene("Room");
				}
			}
			else
			{
				this._GoToTitle(resultData.result, resultData.message);
			}
		}

		/// <summary>
		/// エラーが返って来た際に、OKボタンを押すとタイトルへ戻る。
		/// </summary>
		/// <param name="result">Result.</param>
		/// <param name="message">Message.</param>
		private void _GoToTitle(uint result, string message)
		{
			// With message "X" and result 5 the popup reads "X", a blank line, then
			// "[error_code=5]"; only OK leads to Title.
			var popup = Popup.Show(message + "\n\n[error_code=" + result.ToString() + "]", PopupType.OK);
			popup.OnClickOk += () => this._LoadScene("Title");
		}

		/// <summary>
		/// シーン遷移
		/// </summary>
		private void _LoadScene(string sceneName)
		{
			// Every scene change in this class except the random-visit success goes through here,
			// passing the load to FadeIn as its callback.
			SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() => CLifeSceneManager.LoadScene(sceneName));
		}

		/// <summary>
		/// 全ての展開中のサブメニューを畳みます
		/// </summary>
		public void CloseAllSubMenu()
		{
			// Only the footer has sub-menus here, so closing all of them means closing the
			// footer's.
			this._FooterMenu?.CloseAllSubMenu();
		}

		#endregion

		public static MenuManager Show(Transform parent)
		{
			MenuManager prefab = Resources.Load<MenuManager>(_PREFAB_PATH);
			MenuManager instance = Instantiate(prefab) as MenuManager;
			// worldPositionStays false keeps the prefab's local layout under the new parent; the
			// caller must still call CreateMenu.
			instance.transform.SetParent(parent, false);

			return instance;
		}
	}

}
