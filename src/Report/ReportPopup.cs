/*
 * Runs a report popup against one user. Show instantiates it, sets its depth and Z, disables its
 * buttons, records what is being reported and fetches the user, whose name, shortened tweet and
 * avatar then fill the panel. The reason button loads the reason list once and opens a menu;
 * picking a reason stores its id and closes the menu. OK sends the report once per press, and
 * either reply fades the popup out; once OnFinishedFade has run once, its next call destroys it.
 */
using UnityEngine;
using System.Collections;

namespace Report {
	public class ReportPopup : MonoBehaviour {
		private const int DEFAULT_DEPTH = 50;
		private const float DEFAULT_Z = -5f;

		private const string PREFAB_PATH = "Prefabs/Report/Report";
		private const string DEFAULT_TEXT_OK = "OK";
		private const string DEFAULT_TEXT_CANCEL = "キャンセル";
		public UIPanel root;
		public UIPanel menuRoot;	//理由メニューのUIパネル
		public UIPanel scrollView;
		public UI2DSprite avatar2DSprite;
		public UISprite fadeSprite;
		public UISprite bgSprite;
		public UISprite menuFadeSprite;
		public UISprite menuBgSprite;
		public UILabel avatarNameLabel;
		public UILabel avatarTweetLabel;
		public UILabel reportSceneLabel;
		public UILabel reportReasonLabel;
		public UIGrid reasonGrid;
		public UIPlaySound okSound;
		public UIPlaySound canselSound;

		public Rect avatarRect = new Rect(0, 0, 130, 130);
		public int avatarWidth = 100;
		public int avatarHeight = 100;

		public ReasonScript[] reasonScript;

		public delegate void OnClickCancelDelegate();
		/// <summary>
		/// Both events start with an empty handler, so Invoke works with no subscribers.
		/// </summary>
		public event OnClickCancelDelegate OnClickCancel = () => {};
		public delegate void OnClickOkDelegate();
		public event OnClickOkDelegate OnClickOk = () => {};

		public uint reasonId;
		public bool reasonLoadedFlag = false;
		public bool onClickOkFlag = false;
		public uint targetType;
		public uint primaryId;
		public uint secondaryId;
		public uint tertiaryId;
		public Data.UserData userData;
		public Data.ReasonData[] reasonList;	
		/// <summary>
		/// Stays 0 until the first fade end; after that, the next OnFinishedFade call destroys the
		/// popup.
		/// </summary>
		public int baseFadeCount = 0;
		public int menuFadeCount = 0;


		/// <summary>
		/// Each popup is a fresh instance of the prefab at Prefabs/Report/Report, and the fade
		/// counters start at 0 so that the first fade end counts as the fade-in.
		/// </summary>
		public static ReportPopup Show(uint userId, TargetType tT, uint primaryId=0, uint secondaryId=0, uint tertiaryId=0, int depth=DEFAULT_DEPTH, float z=DEFAULT_Z) {
			ReportPopup prefab = Resources.Load<ReportPopup>(PREFAB_PATH);
			ReportPopup popup = GameObject.Instantiate<ReportPopup>(prefab);
			popup.SetDepth(depth);
			popup.gameObject.SetActive(true);
			popup.SetZ(z);

			// The buttons stay disabled until the first call of OnFinishedFade turns them on.
			popup._SetButtonEnable(false);

			popup.SetTargetType(tT);
			popup.primaryId = primaryId;
			popup.secondaryId = secondaryId;
			popup.tertiaryId  = tertiaryId;
			popup.RequestUserGet(userId);

			popup.baseFadeCount = 0;
			popup.menuFadeCount = 0;

			return popup;
		}
		//TargetTypeの設定
		public void SetTargetType( TargetType tT){
			// The enum's numeric value is kept and later sent as target_type.
			targetType = (uint)tT;
			switch (tT) {
				case TargetType.Profile:
					reportSceneLabel.text = "プロフィール";
					break;
				case TargetType.Note:
					reportSceneLabel.text = "つぶやきノート";
					break;
				case TargetType.Talk:
					reportSceneLabel.text = "１：１トーク";
					break;
				default:
					reportSceneLabel.text = "その他";
					break;
			}
		}

		//ユーザー詳細取得通信
		public void RequestUserGet(uint userId){
			Data.UserGetSend data		= new Data.UserGetSend();
			data.user_id = userId;

			Common.WWWClient request = new Common.WWWClient(this, Common.StaticManager.URL_USER_GET, false);
			request.AddData("crypt", Common.WWWEncryption.EncryptWWW(data));
			request.OnDone = new Common.WWWClient.FinishedDelegate(GetUserGet);
			// If this request fails, userData stays null and PostAbuseReportExecute later returns
			// without sending.
			request.OnFail = (wwwError) => {
				Common.Popup popup = Common.Popup.Show("エラー\n" + wwwError.error, Common.PopupType.OK, 100, -5);
				popup.OnClickOk += () => {
				};
			};
			request.OnDisposed = () => {
			};
			request.Request();
		}

		public void GetUserGet(WWW www) {
			Debug.Log("getUserGet");
			Data.UserGetReceive root = Common.WWWEncryption.DecryptWWW<Data.UserGetReceive> (www.text, true);
			// Result 0 means success; any other value shows the server's message.
			if (root.result == 0) {
				userData = root.user_data;

				avatarNameLabel.text = root.user_data.name;
				// A 30-character tweet shows as its first 24 characters plus an ellipsis.
				if(root.user_data.tweet.Length > 24){
					avatarTweetLabel.text = root.user_data.tweet.Substring (0, 24)+"…";
				}else{
					avatarTweetLabel.text = root.user_data.tweet;
				}
				StartCoroutine(AvatarTextureDownLoad());
			} else {
				ErrorPopup(root.message);
			}
		}

		public IEnumerator AvatarTextureDownLoad () {
			yield return new WaitForEndOfFrame();
			// The WWW is disposed when the using block ends, after the sprite has been built from
			// it.
			using (WWW www = new WWW(Common.StaticManager.GetAvatarImageURL(userData.right_image_filename, 1))) {
				yield return www;
				// Takes the 130x130 rect from the texture's origin, then sizes the sprite to
				// 100x100.
				avatar2DSprite.sprite2D = Sprite.Create(www.texture, avatarRect, Vector2.zero);
				avatar2DSprite.width = avatarWidth;
				avatar2DSprite.height = avatarHeight;
			}
		}

		public void ErrorPopup(string error) {
			Debug.Log("Error!!");
			// Drawn 10 above the popup's root panel so it appears on top.
			Common.Popup popup = Common.Popup.Show(error, Common.PopupType.OK, root.depth+10, -5);
		}

		public void RequestAbuseGetReasonList(){
			Debug.Log ("requestAbuseGetReasonList");
			Data.AbuseGetReasonListSend data = new Data.AbuseGetReasonListSend();
			
			Common.WWWClient request = new Common.WWWClient(this, Common.StaticManager.URL_ABUSE_GET_REASON_LIST, false);
			request.AddData("crypt", Common.WWWEncryption.EncryptWWW(data));
			request.OnDone = new Common.WWWClient.FinishedDelegate(GetAbuseGetReasonList);
			request.OnFail = (wwwError) => {
				Common.Popup popup = Common.Popup.Show("エラー\n" + wwwError.error, Common.PopupType.OK, 100, -5);
				popup.OnClickOk += () => {
				};
			};
			request.OnDisposed = () => {
			};
			request.Request();
		}

		public void GetAbuseGetReasonList(WWW www) {
			Debug.Log (www.text);
			Data.AbuseGetReasonListReceive root = Common.WWWEncryption.DecryptWWW<Data.AbuseGetReasonListReceive>(www.text, true);
			if (root.result == 0) {
				// The list may not be longer than reasonScript, since indexing past it throws;
				// slots left over are hidden below.
				for(int i=0; i<root.reason_list.Length; i++){
					reasonScript[i].reasonId = root.reason_list[i].reason_id;
					reasonScript[i].reasonLabel.text = root.reason_list[i].name;
					reasonScript[i].gameObject.SetActive(true);
				}
				for(int i=root.reason_list.Length; i<reasonScript.Length; i++){
					reasonScript[i].gameObject.SetActive(false);
				}
				// Opens the menu with the same forward tweens that UIButton_OnClickReason replays
				// once the list is loaded.
				menuRoot.gameObject.SetActive(true);
				menuFadeSprite.gameObject.SetActive(true);
				menuFadeSprite.GetComponent<TweenAlpha>().PlayForward();
				menuBgSprite.GetComponent<TweenAlpha>().PlayForward();
				menuBgSprite.GetComponent<TweenScale>().PlayForward();
				// Rearranged after slots are switched on or off so the layout matches what is
				// visible.
				reasonGrid.Reposition();
				// Later reason clicks reopen the menu without another request.
				reasonLoadedFlag = true;

			} else {
				ErrorPopup(root.message);
			}
		}
		
		public void PostAbuseReportExecute(){
			Debug.Log ("reportsend");
			if (userData == null) {
				// Clearing the flag lets OK be pressed again.
				onClickOkFlag = false;
				return;
			}
			Data.AbuseReportExecuteSend data = new Data.AbuseReportExecuteSend();

			//申告送信準備
			data.user_id = userData.user_id;
			data.reason_id = reasonId;
			data.target_type = targetType;
			data.primary_id = primaryId;
			data.secondary_id = secondaryId;
			data.tertiary_id = tertiaryId;

			Debug.Log ("uid"+data.user_id);
			Debug.Log ("rid"+data.reason_id);
			Debug.Log ("tid"+data.target_type);
			Debug.Log ("pid"+data.primary_id);
			Debug.Log ("sid"+data.secondary_id);
			Debug.Log ("tid"+data.tertiary_id);
			//申告送信
			Common.WWWClient request = new Common.WWWClient(this, Common.StaticManager.URL_ABUSE_REPORT_EXECUTE, false);
			request.AddData("crypt", Common.WWWEncryption.EncryptWWW(data));
			request.OnDone = new Common.WWWClient.FinishedDelegate(CheckAbuseReportExecute);
			request.OnFail = (wwwError) => {
				// A failed send also clears the flag, so the report can be retried.
				onClickOkFlag = false;
				Common.Popup popup = Common.Popup.Show("エラー\n" + wwwError.error, Common.PopupType.OK, root.depth+10, -5);
				popup.OnClickOk += () => {
				};
			};
			request.OnDisposed = () => {
			};
			request.Request();
		}

		public void CheckAbuseReportExecute(WWW www) {
			Debug.Log("checkAbuseReportExecute");
			Debug.Log("www.text"+www.text);
			Data.AbuseReportExecuteReceive root = Common.WWWEncryption.DecryptWWW<Data.AbuseReportExecuteReceive> (www.text, true);
			// Both outcomes fade the popup out.
			if (root.result == 0) {
				//成功ならポップアウト
				_StartFadeOut();
				//アラートポップアップ作成
				Common.Popup popup = Common.Popup.Show("申告が完了しました。\n※対応結果については、個別の返答をしておりません。ご了承ください。", Common.PopupType.OK, 100, -5);


			} else {
				//失敗するとエラー表示
				_StartFadeOut();
				ErrorPopup(root.message);
			}
		}

		private void Start() {
			fadeSprite.gameObject.SetActive(true);
		}

		private void _SetButtonEnable( bool isEnable) {
			// Only active children are found, so buttons that are inactive at this moment are left
			// as they are.
			foreach (var b in bgSprite.GetComponentsInChildren<UIButton>(false)) {
				b.isEnabled = isEnable;
			}
		}

		private void _StartFadeOut(){
			_SetButtonEnable(false);
			// Plays the opening tweens backward to close the popup.
			fadeSprite.GetComponent<TweenAlpha>().PlayReverse();
			bgSprite.GetComponent<TweenAlpha>().PlayReverse();
			bgSprite.GetComponent<TweenScale>().PlayReverse();
		}

		private void _StartMenuFadeOut(){
			menuFadeSprite.GetComponent<TweenAlpha>().PlayReverse();
			menuBgSprite.GetComponent<TweenAlpha>().PlayReverse();
			menuBgSprite.GetComponent<TweenScale>().PlayReverse();
		}

		public void OnFinishedFade() {
			// The first call, at the end of the fade-in, enables the buttons; every later call
			// destroys the popup.
			if(baseFadeCount == 0){
				baseFadeCount = 1;
				Debug.Log("OnFinishedFade() - in");
				_SetButtonEnable(true);
			}else{
				Debug.Log("OnFinishedFade() - out");
				GameObject.Destroy(gameObject);
			}
		}	
		
		public void MenuOnFinishFade() {
			Debug.Log("OnFinishedFade()");
			// Alternates on each fade end: the opening tween sets 1, and the closing one hides the
			// menu and sets 0 for the next open.
			if(menuFadeCount == 0){
				Debug.Log("OnFinishedFade() - in");
				menuFadeCount = 1;
			}else{
				Debug.Log("OnFinishedFade() - out");
				menuFadeSprite.gameObject.SetActive(false);
				menuRoot.gameObject.SetActive(false);
				menuFadeCount = 0;
			}
		}	

		public void UIButton_OnClickOk() {
			// onClickOkFlag blocks repeat presses; it stays set after a send unless a failure or a
			// missing user clears it.
			if(!onClickOkFlag){
				onClickOkFlag = true;
				//ダブルタップ対策
				if(reasonId != 0){
					Debug.Log ("OnClickOk");
					PostAbuseReportExecute();
					// Listeners are told right after the request starts, before any reply arrives.
					OnClickOk.Invoke();
					okSound.Play();
				}else{
					//アラートポップアップ作成
					Common.Popup popup = Common.Popup.Show("申告理由を選んでください", Common.PopupType.OK, root.depth+10, -5);
					popup.OnClickOk += () => {
						onClickOkFlag = false;
					};
				}
			}
		}

		public void UIButton_OnClickCancel() {
			Debug.Log ("OnClickCancel");
			OnClickCancel.Invoke();
			canselSound.Play();
			// After the fade-in call, the next OnFinishedFade call removes the popup.
			_StartFadeOut();
		}

		public void UIButton_OnClickReason() {
			if(!reasonLoadedFlag){
				Debug.Log ("reasonRequest");
				RequestAbuseGetReasonList();
			}else{
				menuRoot.gameObject.SetActive(true);
				menuFadeSprite.gameObject.SetActive(true);
				menuFadeSprite.GetComponent<TweenAlpha>().PlayForward();
				menuBgSprite.GetComponent<TweenAlpha>().PlayForward();
				menuBgSprite.GetComponent<TweenScale>().PlayForward();
			}
		}

		public void SetDepth(int depth) {
			root.depth = depth;
			// Keeps the layers in order: depth 50 gives root 50, menu 51 and scroll view 52.
			menuRoot.depth = depth+1;
			scrollView.depth = depth+2;
		}

		public void SetZ(float z) {
			root.transform.SetLocalPositionZ(z);
		}

		//理由選択処理
		public void UIButton_OnClickSetReason(ReasonScript reasonScript) {
			// The chosen id is what PostAbuseReportExecute sends; the label text is copied and
			// recoloured.
			reasonId = reasonScript.reasonId;
			reportReasonLabel.text = reasonScript.reasonLabel.text;
			reportReasonLabel.color = Common.StringExt.ToColor("383C3C");
			//メニューのフェードアウトの開始
			_StartMenuFadeOut();
		}
		
		//メニュー画面にある、キャンセルボタン
		public void UIButton_MenuPanelExitButtonOnClick() {
			// Closes the menu and leaves any chosen reason as it is.
			_StartMenuFadeOut();
		}
	}
}
