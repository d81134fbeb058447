/*
 * Builds the home screen. Init sets the day or night background and music, wires the shared menu
 * and currency bar, and sets up the avatar and step counter buttons. It then requests the user
 * record from the server. Buttons stay disabled from that request until the bonus popup appears,
 * and each handler that leaves the screen disables them first. The loading fade lifts only after
 * both the avatar load and the user-data path have called FadeOpen, and Dispose detaches from the
 * step counter singleton that Init subscribes to.
 */
using Common;
using Common.Purchase;
using Data;
using Profile;
using SmileAvatar;
using Valralix.StepCount;
using StepCount;
using UnityEngine;
using System;
using System.Collections;
using Bonus;


namespace Home {
	public class Screen_Home : ViewBase {

		private bool m_bLoaded = false;
		private Common.GemBar m_gemBar;
		private Common.MenuManager m_menuMng;
		private readonly string PPKEY_TICKET_POPUP = "HOME_TICKET_POPUP";
		private const string TEXTURE_PATH_CAUTION_TICKET = "Textures/Gacha/img_cautionticket";

		public override bool IsEnableButton
		{
			set
			{
				// Buttons are matched by a substring of the GameObject name, searching this object
				// and all of its children.
				UIButton[] buttons = gameObject.GetComponentsInChildrenAndMyself<UIButton>();
				foreach (UIButton button in buttons)
				{
					// Enabling never overrides feature state: the step counter button stays off
					// while permanent counting is off, and the walking event button stays off
					// unless an event is running.
					if (button.gameObject.name.Contains("StepCntButton"))
					{
						button.isEnabled = value && StepCountManager.SharedInstance.IsPermanentEnable;
					}
					else if (button.gameObject.name.Contains("WalkEventButton"))
					{
						button.isEnabled = value && StepCountRequest.SharedInstance.IsEvent;
					}
					else
					{
						button.isEnabled = value;
					}
				}
			}
		}

		public override void Dispose()
		{
			// If the step counter manager reports it is destroyed, neither the unsubscribe nor
			// StopRepeat is attempted.
			if (!StepCountManager.SharedInstance.IsDestroyed)
			{
				StepCountManager.SharedInstance.DidCheckDevice -= ChangeStatePetometerView;
				StepCountManager.SharedInstance.StopRepeat();
			}
			CurrencyBar.SharedInstance.SetEnabledButtonEvent -= OnSetEnabledButtonEvent;
			CurrencyBar.SharedInstance.DidBuyGem -= OnDidBuyGem;
			base.Dispose();
		}

		private void OnSetEnabledButtonEvent( bool _bActive )
		{
			IsEnableButton = _bActive;
		}

		private void OnDidBuyGem( bool _bSuccess )
		{
			if ( _bSuccess )
			{
				m_menuMng.UpdateBatch();
			}
		}

		public void Init() {
			string day = "day";
			if ( StaticManager.IsNight )
			{
				day = "night";
			}
			GetScript<UISprite>( "BG" ).spriteName = "bg_home_" + day;
			
			SingletonMonoBehaviour<BgmManager>.Instance.Play( StaticManager.IsNight ? 2 : 1 );

			// basic menu
			m_menuMng = MenuManager.Show( this.transform );
			m_menuMng.CreateMenu();
			// The scene load runs only when FadeIn invokes its completion callback.
			m_menuMng.OnClickDiet += (s, e) =>
			{
				IsEnableButton = false;
				SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn( () => {
					CLifeSceneManager.LoadScene( "Diet" );
				} );
			};
			m_menuMng.OnClickOmikuji += (s, e) =>
			{
				IsEnableButton = false;
				SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn( () => {
					CLifeSceneManager.LoadScene( "Omikuji" );
				} );
			};

			// メニュー初期化
			m_menuMng.OnReceivedGlobalState += UpdateBatch;

			// みんなの食事画面遷移でバーを消すので、こっち
			CurrencyBar.SharedInstance.ViewMode = BarViewMode.Default;
			CurrencyBar.SharedInstance.SetEnabledButtonEvent += OnSetEnabledButtonEvent;
			CurrencyBar.SharedInstance.DidBuyGem += OnDidBuyGem;

			// Applying the current state once before subscribing sets the buttons correctly even
			// if no further device check is raised.
			ChangeStatePetometerView(StepCountManager.SharedInstance.IsEnableDevice);
			StepCountManager.SharedInstance.DidCheckDevice += ChangeStatePetometerView;
			
			var avatar = GetScript<SmileAvatarManager>("SmileAvatar/View");
			avatar.InitSmileAvatar((int)StaticManager.userID,1,4,0);
			avatar.AvatarLoadComp = FadeOpen;

			// ボタンイベントを設定
			SetButtonMsg("ProfileButton", DidTapAvatar);
			SetButtonMsg("OmikujiButton", DidTapOmikuji);
			SetButtonMsg("DietButton", DidTapDiet);
			SetButtonMsg("StepCntButton", DidTapStepCount);
			SetButtonMsg("WalkEventButton", DidTapWalkingEvent);

			// 通信開始
			RequestUserData();
		}

		/// <summary>
		/// Redraws both step buttons from the shared step counter state and clears the label. When
		/// permanent counting is on, it starts repeated fetching that writes each result's step
		/// value into the label.
		/// </summary>
		private void ChangeStatePetometerView(bool bDeviceEnable)
		{
			// 内部制御
			GetScript<UISprite>("StepCntButton").spriteName = StepCountManager.SharedInstance.IsPermanentEnable ? "bt_pedometer" : "bt_pedometer_off";
			GetScript<UISprite>("WalkEventButton").spriteName = StepCountRequest.SharedInstance.IsEvent ? "bt_pedometer_ev_02" : "bt_pedometer_ev_01";
			GetScript<UILabel>("LabelStepCnt").text = string.Empty;

			// 常時取得がOFFの場合はイベントボタンを隠す
			GetScript<CommonButton>("WalkEventButton").gameObject.SetActive(StepCountManager.SharedInstance.IsPermanentEnable);

			// 歩数取得を開始してStepCntに表示する
			if ( StepCountManager.SharedInstance.IsPermanentEnable )
			{
				StepCountManager.SharedInstance.RepeatGetToDate( info => {
					GetScript<UILabel>("LabelStepCnt").text = info.step.ToString();
				});
			}

			GetScript<CommonButton>("StepCntButton").isEnabled = StepCountManager.SharedInstance.IsPermanentEnable;
		}

		/// <summary>
		/// Shows the fortune badge while omikuji_flag is 0. Shows the diet badge when the last diet
		/// update is older than the most recent 13:00 that has already passed.
		/// </summary>
		private void UpdateBatch( MenuGetGlobalStateReceive resData ) {
			bool omikujiBatch = resData.omikuji_state.omikuji_flag == 0;
			GetScript<UILabel>( "Batchomikuji" ).gameObject.SetActive( omikujiBatch );
			
			// A missing key makes PlayerPrefs.GetInt return 0, which is converted like any stored
			// time.
			DateTime lastUpdate = Common.UnixAndDateTimeExtention.UnixToDateTime((uint)PlayerPrefs.GetInt("DIET_LAST_UPDATE"));
			int updateHour = 13;
			// Example: at 10:00 the cutoff is yesterday 13:00, so an update yesterday at 14:00
			// hides the badge. At 15:00 the cutoff moves to today 13:00, and the same update shows
			// it.
			bool dietBatch = lastUpdate < DateTime.Today.AddDays(DateTime.Now.Hour < updateHour ? -1 : 0).AddHours(updateHour);
			GetScript<UILabel>( "BatchDiet" ).gameObject.SetActive( dietBatch );
		}

		private void DidTapAvatar()
		{
			IsEnableButton = false;

			ProfileAvatar profile = ProfileAvatar.Show((uint)StaticManager.userID);
			profile.ProfileShowComp += ()=>{ IsEnableButton = true; };
		}

		private void DidTapOmikuji()
		{
			IsEnableButton = false;
			this.GetScript<UIPlaySound>("OmikujiButton")?.Play();
			SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn( () => {
				CLifeSceneManager.LoadScene( "Omikuji" );
			} );
		}
		
		private void DidTapDiet()
		{
			IsEnableButton = false;
			this.GetScript<UIPlaySound>("DietButton")?.Play();
			SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn( () => {
				CLifeSceneManager.LoadScene( "Diet" );
			} );
		}
		private void DidTapStepCount()
		{
			IsEnableButton = false;
			this.GetScript<UIPlaySound>("StepCntButton")?.Play();
			SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn( () => {
				CLifeSceneManager.LoadScene( "StepCount" );
			} );
		}
		private void DidTapWalkingEvent()
		{
			IsEnableButton = false;
			this.GetScript<UIPlaySound>("WalkEventButton")?.Play();
			
			WalkingEventPopup.Create(StepCountRequest.SharedInstance.EventData, () => IsEnableButton = true);
		}
		
		#region WWW通信用関数

		/// <summary>
		/// Buttons stay disabled until DidShowBonusPop runs after a successful reply. Any failure
		/// leads through the error popup back to the title scene.
		/// </summary>
		private void RequestUserData()
		{
			IsEnableButton = false;
			// 通信情報生成
			string url = StaticManager.URL_USER_GET;
			UserGetSend data = new UserGetSend();
			data.user_id = StaticManager.userID;

			var client = new WWWClient( this, url, false );
			client.AddData( "crypt", WWWEncryption.EncryptWWW( data ) );
			client.OnFail = CallbackRequestError;
			client.OnDone = CallbackGetUserData;
			client.Request();
		}

		/// <summary>
		/// Receives the failed WWW from the client, or nothing when the server returns a
		/// non-success result, in which case nothing is logged.
		/// </summary>
		private void CallbackRequestError(WWW www = null)
		{
			if (www != null && !string.IsNullOrEmpty(www.error))
			{
				Debug.Log("[Screen_Home] RequestError!! : " + www.error);
			}

			// エラーポップアップ表示
			var popup = Popup.Show("エラーが発生しました。タイトル画面に戻ります。", Common.PopupType.OK);
			popup.OnClickOk += () => { SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() => {
				CLifeSceneManager.LoadScene( "Title" );
			} );};
		}

		private void CallbackGetUserData( WWW www ) {
			UserGetReceive resData = WWWEncryption.DecryptWWW<UserGetReceive>( www.text, true );

			if( resData.result != StaticManager.WWW_STATUS_SUCCESS ) {
				CallbackRequestError();
				return;
			}

			// ユーザー情報
			GetScript<UILabel>( "UserNameLabel" ).text = resData.user_data.name;

			BonusPopup bpop = BonusPopup.Show(ShowIn.Home, 50); 
			StartCoroutine(DidShowBonusPop());
			// Parenting with worldPositionStays false keeps the popup's local layout inside
			// PopUpRoot, and closing it refreshes the menu badges.
			bpop.transform.SetParent( GetScript<UIPanel>( "PopUpRoot" ).transform, false );
			bpop.PopupClose += m_menuMng.UpdateBatch;
		}

		private IEnumerator DidShowBonusPop()
		{
			// Buttons are re-enabled, and FadeOpen is counted, only 0.1 seconds after the bonus
			// popup is created.
			yield return new WaitForSeconds(0.1f);
			IsEnableButton = true;
			FadeOpen();
		}

		#endregion

		#region 画面制御用関数

		/// <summary>
		/// The first call, from either the avatar load or DidShowBonusPop, only sets m_bLoaded, and
		/// the second lifts the loading fade. So the order in which the two finish does not matter.
		/// </summary>
		private void FadeOpen()
		{
			if ( m_bLoaded == false )
			{
				m_bLoaded = true;
				return;
			}
			SingletonMonoBehaviour<LoadingManager>.Instance.FadeOut(null);
		}

		#endregion

	}
}
