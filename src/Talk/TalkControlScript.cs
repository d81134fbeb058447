/*
 * Runs a chat scene with a talk-history tab, a friends tab with search and sort, an options panel
 * for permission and hide/delete editing, and a conversation panel with paging, stamps, a reload
 * timer and push-triggered reloads. Row objects are created ahead of time under receiptPanel by
 * ListReceiptMaker and TalkReceiptMaker and counted in receiptCount. takeOutCount tracks how many
 * of them are handed out into grids, and ReceiptReset parks them back and zeroes that count. Each
 * WWWClient call encrypts a Send object into a "crypt" field and routes the reply to a handler
 * that decrypts it and branches on result == 0. Hidden and deleted talks persist in PlayerPrefs as
 * "userId:deleteBorder,hideBorder/" entries and are compared with each talk's latest_comment_id.
 * Start must run ListNew first, because every list, dictionary and counter is created there.
 */
using ReceiptCount = Common.ReceiptCount;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Talk {

	public class TalkControlScript : MonoBehaviour {

		#region パネル
		/// リストパネルのスクロール母体
		public GameObject listPanelWidget;
		/// リストパネル(トーク)
		public GameObject talkListPanel;
		/// リストパネル(トーク)のドラッグ可否制御オブジェクト
		public GameObject talkListDragObject;
		/// リストパネル(友だち)
		public GameObject friendListPanel;
		/// リストパネル(友だち)のドラッグ可否制御オブジェクト
		public GameObject friendListDragObject;
		/// リストパネル(友だち)の検索オブジェクト
		public GameObject searchFriendPanel;
		/// リストパネルのソート用パネル
		public GameObject sortPopupPanel;
		/// オプション作成用パネルのスクロール母体
		public GameObject optionPanelWidget;
		/// オプションの子パネルやボタンを格納するベースパネル
		public GameObject basePanel;
		/// トーク許諾設定変更用パネル
		public GameObject permitPanel;
		/// エディット用リストパネル
		public GameObject editListPanel;
		/// トーク詳細パネル
		public GameObject talkPanelWidget;
		/// スタンプパネル
		public GameObject stampPanel;
		/// オプションパネル
		public GameObject talkOptionPanel;
		/// マイコメント用オプションパネル
		public GameObject myTalkOptionPanel;
		/// マイコメント用オプションパネル(スタンプ)
		public GameObject myStampOptionPanel;
		/// フレンドコメント用オプションパネル
		public GameObject friendTalkOptionPanel;
		/// フレンドコメント用オプションパネル(スタンプ)
		public GameObject friendStampOptionPanel;
		/// ローディングに使うパネル
		public GameObject loadingPanel;
		/// トーク閉じるボタン押したときの警告パネル
		public GameObject firstCautionPanel;
		/// 安全にローディング、ポップアップ表示するためのパネル
		public GameObject popupPanel;
		/// 安全にスクロールビューに出し入れするためのパネル
		public GameObject receiptPanel;
		#endregion

		#region イメージアバター
		/// 自分のアバター画像を変更するobj
		public SmileAvatar.SmileAvatarManager mySmileAvatarManager;
		/// フレンドのアバター画像を変更するobj
		public SmileAvatar.SmileAvatarManager friendSmileAvatarManager;
		#endregion

		#region Grid
		/// トークリストパネルのグリッド
		public UIGrid talkHistoryGrid;
		/// 友だちリストパネルのグリッド
		public UIGrid talkFriendGrid;
		/// エディットリストのグリッド
		public UIGrid talkEditGrid;
		#endregion
		
		#region その他オブジェクト、コンポーネント
		/// ドラッグによるスクロールの制御用オブジェクト
		public GameObject TalkDragScrollViewObject;
		/// UIScrollViewコンポーネント
		public UIScrollView talkUIScrollView;
		/// 編集画面の削除ボタン
		public GameObject editButtonDelete;
		/// 編集画面の非表示ボタン
		public GameObject editButtonHide;
		/// トーク履歴がないときの文
		public GameObject noHistoryTips;
		/// エディットがないときの文
		public GameObject noEditTips;
		/// 友だちリストがないときの文
		public GameObject noFriendTips;
		/// 友だち検索でガヒットしないときの文
		public GameObject noSearchTips;
		/// 通知オン時のアイコン
		public GameObject noticeIcon;
		/// 通知切り替えボタン
		public UIButton userNoticeButton;
		#endregion

		#region ラベル
		/// 選択中のトークの最新の内容
		public UILabel selectedLatestLabel;
		/// トークパネルのヘッダー部分に表示する相手のニックネーム
		public UILabel talkHeaderLabel;
		/// 自分のアバター部分に表示する自ニックネーム
		public UILabel myAvatarLabel;
		/// 相手のアバター部分に表示する相手ニックネーム
		public UILabel friendAvatarLabel;
		/// トーク入力欄
		public UIInput sendCommentInput;
		/// 友だちリスト検索欄
		public UIInput searchInput;
		/// 編集画面の削除ボタンの文字
		public UILabel deleteButtonLabel;
		/// 編集画面の非表示ボタンの文字
		public UILabel hideButtonLabel;
		/// 友だちリストのソートボタンの文字
		public UILabel sortButtonLabel;
		#endregion

		#region プレハブ
		/// トークリスト表示用プレハブ
		public GameObject talkHistoryPrefab;
		/// エディットリスト表示用プレハブ
		public GameObject talkEditPrefab;
		/// 友だちリスト表示用プレハブ
		public GameObject talkFriendsPrefab;
		/// トーク詳細表示用プレハブ
		public GameObject talkCommentPrefab;
		#endregion

		#region データ
        /// 各リストの親情報保存用の入れ物
		public SavedPostData savedPostData;
		/// 自分のDataUser
		public Data.UserData myUserData;
		/// 編集用リストに格納した友達の数
		public int[] editNum;
		/// 選択してチェックを入れたトーク数
		public int editCount;
		/// 非表示にしたトークの情報が入る入れ物ファイル(PlayerPrefs)
		private Dictionary<string, uint[]> savedTalkEditData;
		/// このタブ(編集用リスト)で非表示にしたトーク情報
		public Dictionary<string, uint> pooledTalkEditData;
		/// 各トークリストに受け取った数
		public ReceiptCount receiptCount;
		/// 各トークリストに取り出した数
		public ReceiptCount takeOutCount;
		/// トークリスト
		public List<TalkHistoryContainer> talkHistoryList;
		/// 編集リスト
		public List<TalkHistoryContainer> talkEditList;
		/// 友だちリスト
		public List<TalkFriendContainer> talkFriendList;
		/// トーク履歴格納
		public List<TalkCommentContainer> talkCommentList;
		/// 日付表示履歴用リスト
		public List<TalkCommentContainer> talkDateList;
		/// 画像描画範囲
		public Rect avatarRectR;
		/// 履歴タブのボタン
		public UIButton historyTab;
		/// 友だちタブのボタン
		public UIButton friendTab;
		/// トーク許諾/非許諾ボタン
		public UIButton allowTalkOnButton;
		/// <summary>
		/// Paired with allowTalkOnButton; GetTalkGetUserOption and CheckTalkUserOptionUpdateExecute
		/// swap both sprites together from savedPostData.allowCommentPostFlag, so the two buttons
		/// always show opposite states.
		/// </summary>
		public UIButton allowTalkOffButton;
		#endregion
		
		#region 表示管理
		/// トークリスト初回読み込みフラグ
		public bool sceneFirstFlag;
        /// トークパネル表示フラグ
        public bool talkingFlag;
		/// トーク終端フラグ
		public bool talkReadEndFlag;
        /// ローディングフラグ
        public bool loadingFlag;
        /// 既読読み込みフラグ
        public bool readCountFlag;
		/// メニューに入っているか
		public bool menuOpenFlag;
		/// プロフィールからのトークオープンフラグ
		public bool profileOpenFlag;
		/// トーク画面用最初の警告を見たかどうか
		public int talkFirstCautionFlag;
        /// 隠している履歴のリスト数
        public int hide;
        /// 表示しているタブ
        public int selectedTabFlag; //0 : 履歴 / 1 : 友だち
        /// 各リストの読み込みフラグ
        public bool talkListLoadFirstFlag, friendListLoadFirstFlag;
        /// 初回にトークを作った
        public bool talkOpenFirstFlag;
        /// 自分のアバターを表示しているか
        public bool myAvatarLoadedFlag;
        /// 読み込んだユーザーIDを判定
        public uint LoadedUserID;

        /// スクロール位置判定用アンカー
        public GameObject upperAnchor;
        /// <summary>
        /// Index in talkCommentList of the row that upperAnchor is parented to; GetTalkGet sets it
        /// to the last row of the page just received, LT + LTLength - 1.
        /// </summary>
        public int upperAnchorInt;
        /// <summary>
        /// Parented by GetTalkGet to the first row of the latest page (index LT); ScrollViewOnDrag
        /// deactivates the rows below bottomAnchorInt when bottomAnchorPos rises above this object.
        /// </summary>
        public GameObject bottomAnchor;
        /// <summary>
        /// Index of the row holding bottomAnchor; ScrollViewOnDrag deactivates rows 0 to
        /// bottomAnchorInt - 1 and HideAnchorSetBottom copies it into hideAnchorInt.
        /// </summary>
        public int bottomAnchorInt;
        /// <summary>
        /// Marks the boundary between deactivated and active comment rows; HideAnchorSetBottom and
        /// HideAnchorSetTop reparent it at the end of a frame.
        /// </summary>
        public GameObject hideAnchor;
        /// <summary>
        /// Row index of hideAnchor; ScrollViewOnDrag reactivates rows from here down to
        /// hideAnchorInt - 10 before moving the anchor to the lower end of that window.
        /// </summary>
        public int hideAnchorInt;
		/// <summary>
		/// Reference point whose world y is compared with upperAnchor during drags; once it is
		/// higher, the next older page is requested.
		/// </summary>
		public GameObject upperAnchorPos;
		/// <summary>
		/// Reference point compared in world y with bottomAnchor (to deactivate newer rows) and
		/// with hideAnchor (to bring them back).
		/// </summary>
		public GameObject bottomAnchorPos;
		/// <summary>
		/// Set once rows have been deactivated, enabling the reactivation branch in
		/// ScrollViewOnDrag; cleared when the reactivation window reaches index 0.
		/// </summary>
		public bool bottomAnchorUnderFlag;

        /// トーク吹き出しを呼び出すときのアバターの位置調整用マジックナンバー
		public Vector3 rightRight, rightCenter;
		public Vector3 leftCenter, leftLeft;
        /// スタンプ用位置情報
        public Vector3 stampRight, stampLeft;
		#endregion

		#region ReloadTimeCount
		/// トークリロードタイムカウントとリロードボタン用のカウントタイム
		public int reloadTimeCountFrom;
		/// <summary>
		/// Set from min_reload_interval in GetTalkGet; TalkReloadTimeCount raises
		/// reloadTimeCountFrom by one per idle second until it reaches this value, and
		/// ScrollViewOnDrag and GetTalkGet reset From to 0, so any drag or reply restarts the wait.
		/// </summary>
		public int reloadTimeCountTo;
		/// タイマー作動フラグ
		public bool timeCountInOperation;
		/// リクエスト中かどうか
		public bool requestingFlag;
		/// NG Word
		public string[] ngWordString;
		#endregion

		//-----------------------
		// 定数
		//-----------------------
		#region 定数
		/// 友だち一覧要求時：開始位置
		private const uint FRIEND_LIST_REQUEST_FROM = 0;
		/// 友だち一覧要求時：要求数
		private const uint FRIEND_LIST_REQUEST_NUM = 100;
		/// プレイヤープレファレンスのEdit詳細情報取得用キー
		public string talkEditDataPPKey = "TalkEditData";
		/// プレイヤープレファレンスのFirstCaution詳細情報取得用キー
		public string talkFirstCautionPPKey = "TalkFirstCaution";
		/// アバター画像の表示サイズ
		public int avatarWidth = 100, avatarHeight = 100;
		/// NGチップス
		private string ngTips = "【重要】禁止行為の可能性があります\n\nメッセージに「連絡先交換」や\n「出会い」に繋がるテキストが\n含まれている可能性があります。\n\n「チョコッとライフ」では、\n現実の世界と繋がる「出会い行為」を\n禁止しています。\n禁止行為に対して申告があった場合、\n調査結果により予告なくアカウントを\n停止する場合があります。\n\nこのまま送信しますか？";
		#endregion
		
		//============================
		// アサイン
		//============================

		void OnEnable()
		{
			Debug.Log("!!");
			// Each enable adds the handler once and OnDisable removes it, so the push callback is
			// attached only while this component is active.
			NCMB.NCMBManager.onNotificationReceived += OnNotificationReceivedTest;
		}

		void OnDisable()
		{
			Debug.Log("??");
			// Removing the handler here keeps pushes from reaching this component while it is
			// disabled or after it is destroyed.
			NCMB.NCMBManager.onNotificationReceived -= OnNotificationReceivedTest;
		}
		
		void OnNotificationReceivedTest (NCMB.NCMBPushPayload payload)
		{
			// The filter is a plain substring test on the raw JSON, so it matches only when the
			// payload contains exactly "event_type":"new_talk" with no spaces around the colon;
			// only then is the payload parsed.
			if(payload.Data.Contains("\"event_type\":\"new_talk\""))
			{
				pushNoticeInTalk PNIT = LitJson.JsonMapper.ToObject<pushNoticeInTalk>(payload.Data);
				if(talkingFlag)
				{
					// savedPostData.talkData is the conversation stored by the last GetTalkGet; a
					// push reloads only when it comes from that same partner and carries a comment
					// id other than the latest one already shown.
					if(savedPostData.talkData.user_id == PNIT.counterpart_user_id && savedPostData.talkData.latest_comment_id != PNIT.comment_id)
					{
						// TalkReloadByPush waits for any request in flight before it reloads, so a
						// push arriving mid-request does not send a second overlapping request.
						StartCoroutine(TalkReloadByPush());
					}
				}
				else if(talkListPanel.activeSelf)
				{
					// ListTabHistory parks only the friend rows and then appends history rows from
					// takeOutCount.talkHistory, so history must be reset to 0 here or the new rows
					// would be added after the old ones.
					ReceiptReset(0);
					ListTabHistory();
				}
			} 
		}

		//============================
		// 初期化
		//============================

		/// ゲーム開始時に初期化
		void Start()
		{
            // Hides the currency bar for this scene; ViewMode is the only setting changed here.
            Common.Purchase.CurrencyBar.SharedInstance.ViewMode = Common.Purchase.BarViewMode.Hide;
			// Defaults to 0 when the key was never written, meaning the caution has not been
			// accepted; FirstCautionAgreeButtonOnClick stores 1.
			talkFirstCautionFlag = PlayerPrefs.GetInt(talkFirstCautionPPKey, 0);
			// Drag start and drag finish run the same check, so paging and row hiding are
			// evaluated at both ends of a drag.
			talkUIScrollView.onDragStarted = () => {ScrollViewOnDrag();};
			talkUIScrollView.onDragFinished = () => {ScrollViewOnDrag();};
			// The first GetTalkGetList reply reads this flag to fade out the scene's loading
			// screen and to choose whether an error returns to the title.
			sceneFirstFlag = true;
			ListNew();
			// The NG word list downloads alongside the rest of startup; ngWordString is assigned
			// only when that download completes, and NGWordCheck loops over it.
			StartCoroutine(GetNGWord());
			// GetUserGet reads savedTalkEditData when it goes on to load the history list, so the
			// saved hide/delete entries must be loaded before that reply is handled.
			RequestUserGet();
			SavedEditDataLoad();
		}

		#region ScrollViewOnDrag
		/// <summary>
		/// Acts only while a conversation is open and no page is loading; it pages older comments
		/// at the top and deactivates or reactivates newer rows at the bottom to limit the number
		/// of active rows.
		/// </summary>
		private void ScrollViewOnDrag()
		{
			if(talkingFlag){
            // Any drag restarts the reload countdown, so the conversation is not reloaded while
            // the user is scrolling.
            reloadTimeCountFrom = 0;

				if(!loadingFlag)
				{
					// When upperAnchorPos is above upperAnchor, the oldest loaded row is in range;
					// talkReadEndFlag stops further requests once GetTalkGet has found the end.
					if(upperAnchorPos.transform.position.y > upperAnchor.transform.position.y && talkReadEndFlag == false)
					{
						// The next page starts after the comments already shown, for example from
						// = 30 after three pages of 10.
						savedPostData.from = (uint)takeOutCount.talkComment;
		                // loadingFlag is set before the request, so further drag events return
		                // early and cannot send duplicates.
		                loadingFlag = true;
		                RequestTalkGet();
		            }
		            if(bottomAnchorPos.transform.position.y > bottomAnchor.transform.position.y)
		            {
						// Deactivates the newer rows below the first row of the latest page; for
						// example, with bottomAnchorInt = 20, rows 0 to 19 are turned off.
						for(int k = 0; k < bottomAnchorInt; k++)
						{
							talkCommentList[k].cObject.SetActive(false);
						}
						StartCoroutine(HideAnchorSetBottom());
						bottomAnchorUnderFlag = true;
		            }

					if(bottomAnchorUnderFlag){
						if(bottomAnchorPos.transform.position.y < hideAnchor.transform.position.y)
						{
							// Reactivates in windows of eleven rows, from hideAnchorInt down to
							// hideAnchorInt - 10. With hideAnchorInt = 20, rows 20 to 10 come back
							// and the anchor moves to row 10; with hideAnchorInt = 5, ba clamps to
							// 0, rows 5 to 0 come back and the flag clears.
							int ba = hideAnchorInt - 10;

							if(ba < 0)
							{
								ba = 0;
								bottomAnchorUnderFlag = false;
							}

							for(int l = hideAnchorInt; l >= ba; l--)
							{
								talkCommentList[l].cObject.SetActive(true);
							}

							StartCoroutine(HideAnchorSetTop(ba));
						}
					}
				}

			}
		}

		/// <summary>
		/// WaitForEndOfFrame resumes after the frame is rendered, so the anchor moves only after
		/// this frame's deactivation has been applied; hideAnchor takes bottomAnchor's row and
		/// index.
		/// </summary>
		IEnumerator HideAnchorSetBottom()
		{
			yield return new WaitForEndOfFrame();
			hideAnchor.transform.parent = bottomAnchor.transform.parent;
			hideAnchor.transform.localPosition = Vector3.zero;
			hideAnchorInt = bottomAnchorInt;
		}

		/// <summary>
		/// Moves hideAnchor to row bt, the lower end of the window just reactivated, so the next
		/// reactivation continues below it.
		/// </summary>
		IEnumerator HideAnchorSetTop(int bt)
		{
			yield return new WaitForEndOfFrame();
			hideAnchor.transform.parent = talkCommentList[bt].cObject.transform;
			hideAnchor.transform.localPosition = Vector3.zero;
			hideAnchorInt = bt;
		}
		#endregion

		#region NGWordLoad
		IEnumerator GetNGWord()
		{			
			// Downloads the word list from the download server; WWW is disposed when the using
			// block ends.
			using (WWW www = new WWW(Common.StaticManager.dlServerURL + "resource/checkword_talk.txt"))
			{
				yield return www;
				string ng = www.text;
				// Each non-empty line becomes one word; NGWordCheck then matches each word as an
				// ordinal, case-insensitive substring.
				ngWordString = ng.Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
			}

		}
		#endregion

		#region SomeList_New
		/// トークリスト、EDITリスト、友だちリストの生成
		public void ListNew()
		{
			// Creates every list and dictionary and both counters; the methods below index into
			// these without null checks, so this must run before any request or reset.
			talkHistoryList = new List<TalkHistoryContainer>();
			talkEditList = new List<TalkHistoryContainer>();
			talkFriendList = new List<TalkFriendContainer>();
			talkCommentList = new List<TalkCommentContainer>();
			talkDateList = new List<TalkCommentContainer>();
			savedTalkEditData = new Dictionary<string, uint[]>();
			pooledTalkEditData = new Dictionary<string, uint>();
		    // receiptCount counts the rows created per list, and takeOutCount counts the rows
		    // currently handed out; handlers index rows from takeOutCount upward, so takeOutCount
		    // must stay within receiptCount.
		    receiptCount = new ReceiptCount();
		    takeOutCount = new ReceiptCount();
		    myUserData = new Data.UserData();
			savedPostData = new SavedPostData();
		}
		#endregion

		#region SavedEditDataLoad
		/// 非表示にしてたトークIDの読み込み
		public void SavedEditDataLoad()
		{
			// Reads the string that the delete and hide handlers write, for example
			// "123:45,0/678:0,90/", which yields key "123" with [45,0] and key "678" with [0,90].
			string savedData = PlayerPrefs.GetString(talkEditDataPPKey, string.Empty);
			Debug.Log("savedData:" + savedData);
			
			string[] splited = savedData.Split(new char[]{'/'},StringSplitOptions.RemoveEmptyEntries);
			Debug.Log("splited.Length" + splited.Length);
			for(int i = 0; i < splited.Length; i ++){
				Debug.Log("sprited[" + i + "]" + splited[i]);
				// Each entry must contain a ':' and a ',' with two unsigned integers; otherwise
				// the indexing or uint.Parse throws and the remaining entries are not loaded.
				string[] splitedData = splited[i].Split(new char[]{':'},StringSplitOptions.None);
				string[] splitedNum = splitedData[1].Split(new char[]{','},StringSplitOptions.None);
				
				uint[] addData = new uint[2];
				addData[0] = uint.Parse(splitedNum[0]);
				addData[1] = uint.Parse(splitedNum[1]);
				// Add throws on a repeated key; the writers build the string from dictionary keys,
				// so each user id appears once.
				savedTalkEditData.Add(splitedData[0],addData);
			}
		}
		#endregion

		#region ReceiptList_Maker
		/// コンポーネントの装着及びReceiptListに記憶されたトータル量の数を増加
		/// コンポーネントの装着及びReceiptListに記憶されたトータル量の数+Seeを超えていた場合、ReceiptListに記憶されたトータル量の数を増加
		public void ListReceiptMaker(int count)
		{
			// Creates rows only when fewer than count spare rows remain; for example, with 100
			// created and 95 handed out, a request for 10 creates indices 100 to 109 and raises
			// the count to 110.
			if(receiptCount.talkHistory - takeOutCount.talkHistory < count)
			{
				// The loop bound stays fixed during the loop because the counter is raised only
				// after it; the list length equals the counter, so i is also the new row's list
				// index.
				for(int i = receiptCount.talkHistory; i < receiptCount.talkHistory + count; i ++)
				{
					talkHistoryList.Add(new TalkHistoryContainer());
					// NGUITools.AddChild instantiates the prefab under receiptPanel, where unused
					// rows are parked until ObjectIntoGrid moves them into a grid.
					talkHistoryList[i].cObject = NGUITools.AddChild(receiptPanel,talkHistoryPrefab);
					// Each row receives a numeric code and its own index; history rows use 1,
					// friend rows 2 and edit rows 4.
					talkHistoryList[i].NameTagScriptSet(1,i);
				}
		
				receiptCount.talkHistory = receiptCount.talkHistory + count;
			}

			// All three kinds are topped up on every call, whichever list the caller is about to
			// fill.
			if(receiptCount.friendList - takeOutCount.friendList < count)
			{

				for(int i = receiptCount.friendList; i < receiptCount.friendList + count; i ++)
				{
					talkFriendList.Add(new TalkFriendContainer());
					talkFriendList[i].cObject = NGUITools.AddChild(receiptPanel,talkFriendsPrefab);
					talkFriendList[i].NameTagScriptSet(2,i);
				}
				
				receiptCount.friendList = receiptCount.friendList + count;
			}
			
			if(receiptCount.talkEdit - takeOutCount.talkEdit < count)
			{
				for(int i = receiptCount.talkEdit; i < receiptCount.talkEdit + count; i ++)
				{
					talkEditList.Add(new TalkHistoryContainer());
					talkEditList[i].cObject = NGUITools.AddChild(receiptPanel,talkEditPrefab);
					talkEditList[i].NameTagScriptSet(4,i);
				}

				receiptCount.talkEdit = receiptCount.talkEdit + count;
			}
		}

		/// コンポーネントの装着及びReceiptListに記憶されたトータル量の数を増加
		/// コンポーネントの装着及びReceiptListに記憶されたトータル量の数+Seeを超えていた場合、ReceiptListに記憶されたトータル量の数を増加
		public void TalkReceiptMaker(int count)
		{
			// Same top-up rule for conversation rows; each call ensures at least count spare
			// comment rows and count spare date rows.
			if(receiptCount.talkComment - takeOutCount.talkComment < count)
			{
				for(int i = receiptCount.talkComment; i < receiptCount.talkComment + count; i ++)
				{
					talkCommentList.Add(new TalkCommentContainer());
					talkCommentList[i].cObject = NGUITools.AddChild(receiptPanel,talkCommentPrefab);
					talkCommentList[i].NameTagScriptSet(3,i);
				}
				
				receiptCount.talkComment = receiptCount.talkComment + count;
			}
			
			if(receiptCount.talkDate - takeOutCount.talkDate < count)
			{
				for(int i = receiptCount.talkDate; i < receiptCount.talkDate + count; i ++)
				{
					talkDateList.Add(new TalkCommentContainer());
					// Date rows use the comment prefab too and are told apart only by the code 5
					// passed to NameTagScriptSet.
					talkDateList[i].cObject = NGUITools.AddChild(receiptPanel,talkCommentPrefab);
					talkDateList[i].NameTagScriptSet(5,i);
				}
		
				receiptCount.talkDate = receiptCount.talkDate + count;
			}
		}
		#endregion


		#region RequestMyUser_Execute
		/// 自分のDataUserをもらう
		public void RequestUserGet()
		{
			Debug.Log("RequestMyUserData");
			Data.UserGetSend UserGetSend = new Data.UserGetSend();
			// Asks for the signed-in user's own data; the reply handler decides whether to open a
			// conversation directly or load the history list.
			UserGetSend.user_id = Common.StaticManager.userID;
			Common.WWWClient UserGetClient = new Common.WWWClient(this,Common.StaticManager.URL_USER_GET,false);
			UserGetClient.AddData("crypt", Common.WWWEncryption.EncryptWWW(UserGetSend));
			// The request completes through OnDone, so GetUserGet runs with the response after
			// Request is called.
			UserGetClient.OnDone = GetUserGet;
			// The loading panel and loadingFlag stay set until a later handler or ErrorPopup
			// clears them.
			loadingPanel.SetActive(true);
			loadingFlag = true;
			UserGetClient.Request();
		}

		/// 帰ってきたら実行
		/// ユーザー情報確認が正順ならば、
		/// トーク履歴リストのリクエストをする
		/// エラーであれば、エラーポップアップを表示する
		public void GetUserGet(WWW www)
		{
			Data.UserGetReceive UserGetReceive = Common.WWWEncryption.DecryptWWW<Data.UserGetReceive>(www.text, true);
			
			if(UserGetReceive.result == 0)
			{
				Debug.Log("GetMyUserData");
				myUserData = UserGetReceive.user_data;
				// TalkFlag.talkFlag == 1 takes the direct-conversation path: the partner's data is
				// fetched and the conversation opens without the list.
				if(TalkFlag.talkFlag == 1)
				{
					RequestOtherUserGet();
				}
				else
				{
					// Prepares 100 spare rows of each list kind before the first history page is
					// requested.
					ListReceiptMaker(100);
					RequestTalkGetList(0);
				}
            }
            else
            {
				// Passing true makes the popup's OK button fade in and load the title scene,
				// because the scene cannot continue without the user's data.
				ErrorPopup(UserGetReceive.message,true);
            }
		}
		#endregion

		#region RequestOtherUser_Execute
		/// 相手のDataUserをもらう
		public void RequestOtherUserGet()
		{
			Debug.Log("RequestOtherUserData");
			Data.UserGetSend UserGetSend = new Data.UserGetSend();
			// The partner id comes from TalkFlag.userId, which the direct-conversation path relies
			// on.
			UserGetSend.user_id = TalkFlag.userId;
			Common.WWWClient UserGetClient = new Common.WWWClient(this,Common.StaticManager.URL_USER_GET,false);
			UserGetClient.AddData("crypt", Common.WWWEncryption.EncryptWWW(UserGetSend));
			UserGetClient.OnDone = GetOtherUserGet;
			loadingPanel.SetActive(true);
			loadingFlag = true;
			UserGetClient.Request();
		}
		
		/// 帰ってきたら実行
		/// 正常であれば、相手とのトークパネルを開く
		public void GetOtherUserGet(WWW www)
		{
			Data.UserGetReceive UserGetReceive = Common.WWWEncryption.DecryptWWW<Data.UserGetReceive>(www.text, true);
			
			if(UserGetReceive.result == 0)
			{
				Debug.Log("GetOtherUserData");
				savedPostData.userData = UserGetReceive.user_data;
				// loadingFlag is cleared first because TalkPanelOpenFromProfile does nothing while
				// it is set.
				loadingFlag = false;
				TalkPanelOpenFromProfile(savedPostData.userData);
            }
            else
            {
				ErrorPopup(UserGetReceive.message,true);
            }
		}
		#endregion


		#region RequestFriendList_Execute
		/// 友だちリストをもらう
		public void RequestFriendGetList()
		{
			// Ensures 100 spare friend rows, matching the page size FRIEND_LIST_REQUEST_NUM, so
			// one page fits without new rows being created mid-loop.
			ListReceiptMaker(100);
            
			Data.FriendGetListSend FriendGetListSend = new Data.FriendGetListSend();
			FriendGetListSend.user_id = Common.StaticManager.userID;
			// The paging offset; ListTabFriend and the sort buttons set it to 0, and
			// GetFriendGetList advances it to the number of friends shown.
			FriendGetListSend.from = savedPostData.from;
			FriendGetListSend.count = FRIEND_LIST_REQUEST_NUM;
			FriendGetListSend.sort_key = savedPostData.sortKey;
			FriendGetListSend.sort_direction = savedPostData.sortDirection;

			Common.WWWClient FriendGetListClient = new Common.WWWClient(this,Common.StaticManager.URL_FRIEND_GET_LIST,false);
			FriendGetListClient.AddData("crypt", Common.WWWEncryption.EncryptWWW(FriendGetListSend));
			FriendGetListClient.OnDone = GetFriendGetList;
			loadingPanel.SetActive(true);
			loadingFlag = true;
			FriendGetListClient.Request();
		}

		/// 帰ってきたら実行
		/// エラーであればエラーポップアップを表示
		/// 正常であれば、プレハブを生成してスクロールビューに表示
		public void GetFriendGetList(WWW www)
		{
            Data.FriendGetListReceive FriendGetListReceive = Common.WWWEncryption.DecryptWWW<Data.FriendGetListReceive>(www.text, true);
			
			if(FriendGetListReceive.result == 0)
			{
				Debug.Log("<color=red>FriendListSuccess</color>");
                // LF is the number of friend rows already shown, which is where this page starts
                // in talkFriendList.
                int LF = (int)takeOutCount.friendList;
                int LFLengs = FriendGetListReceive.user_list.Length;
				
				// Clamps the page so the total never exceeds user_count; for example, LF 100 with
				// 100 returned and user_count 150 places only 50, at indices 100 to 149.
				if(LF + LFLengs > FriendGetListReceive.user_count)
				{
					LFLengs = (int)FriendGetListReceive.user_count - LF;
				}

				for(int i = LF; i < LF + LFLengs; i++)
				{
		            // The reply index is i - LF, because the list index starts at LF while the
		            // reply array starts at 0.
		            talkFriendList[i].cScript.userData = FriendGetListReceive.user_list[i - LF];
					takeOutCount.friendList ++;
					talkFriendList[i].cScript.TalkFriendSet(this);
					// Moves the row from the parking panel into the friend grid; its avatar loads
					// separately in the coroutine.
					ObjectIntoGrid(talkFriendList[i].cObject,talkFriendGrid.gameObject);
					StartCoroutine(TalkFriendSpriteDownLoad(talkFriendList[i]));
				}

				// Repositions the grid once after the whole page is placed rather than once per
				// row.
				talkFriendGrid.Reposition();


				// With no friends shown, the empty-state text replaces the search panel.
				if( takeOutCount.friendList == 0 )
				{
					noHistoryTips.SetActive(false);
					noFriendTips.SetActive(true);
					searchFriendPanel.SetActive(false);
				}
				else
				{
					noHistoryTips.SetActive(false);
					noFriendTips.SetActive(false);
					searchFriendPanel.SetActive(true);
				}



				// Keeps paging while the reply was non-empty and fewer than user_count friends are
				// shown; from becomes the count shown so far, so an empty page or a full count
				// ends the chain.
				if(FriendGetListReceive.user_list.Length > 0 && takeOutCount.friendList < FriendGetListReceive.user_count)
				{
				savedPostData.from = (uint)takeOutCount.friendList;
		            RequestFriendGetList();
				}
				else
				{
		            loadingFlag = false;
				}
            }
            else
            {
				ErrorPopup(FriendGetListReceive.message);
            }
			loadingPanel.SetActive(false);
			loadingFlag = false;
		}
		#endregion

		#region RequestFriend_Search
		/// 友だちをニックネーム、プロフィールから検索
		public void RequestFriendSearchUser()
		{
			ListReceiptMaker(100);
			Data.FriendSearchUserSend FriendSeachSend = new Data.FriendSearchUserSend();
			// The search request sends user_id 0 and the keyword stored by FriendSearchSubmit; its
			// page size is FRIEND_LIST_REQUEST_NUM, not savedPostData.count.
			FriendSeachSend.user_id = 0;
			FriendSeachSend.keyword = savedPostData.keyword;
			FriendSeachSend.from = savedPostData.from;
			FriendSeachSend.count = FRIEND_LIST_REQUEST_NUM;
			
			Common.WWWClient FriendSearchUserClient = new Common.WWWClient(this,Common.StaticManager.URL_FRIEND_SEARCH_USER,false);
			FriendSearchUserClient.AddData("crypt", Common.WWWEncryption.EncryptWWW(FriendSeachSend));
			FriendSearchUserClient.OnDone = GetFriendSearchUser;
			loadingPanel.SetActive(true);
			loadingFlag = true;
			FriendSearchUserClient.Request();
		}

		public void GetFriendSearchUser(WWW www)
		{
            Data.FriendSearchUserReceive FriendSearchReceive = Common.WWWEncryption.DecryptWWW<Data.FriendSearchUserReceive>(www.text, true);
			
			if(FriendSearchReceive.result == 0)
			{
				
				int LF = (int)takeOutCount.friendList;
				// Unlike GetFriendGetList, every returned user is placed without clamping to
				// user_count, using the 100 spare rows prepared by RequestFriendSearchUser.
				for(int i = 0; i < FriendSearchReceive.user_list.Length; i++)
				{
		            talkFriendList[LF + i].cScript.userData = FriendSearchReceive.user_list[i];
					takeOutCount.friendList ++;
					talkFriendList[LF + i].cScript.TalkFriendSet(this);
					ObjectIntoGrid(talkFriendList[LF + i].cObject,talkFriendGrid.gameObject);
					StartCoroutine(TalkFriendSpriteDownLoad(talkFriendList[LF + i]));
				}

				talkFriendGrid.Reposition();

				// With no match, only noSearchTips is shown; the friend empty-state text stays
				// hidden.
				if( takeOutCount.friendList == 0 )
				{
					noHistoryTips.SetActive(false);
					noFriendTips.SetActive(false);
					noSearchTips.SetActive(true);
				}
				else
				{
					noHistoryTips.SetActive(false);
					noFriendTips.SetActive(false);
					noSearchTips.SetActive(false);
				}
	
				
				// Same paging rule as the friend list: continue from the number of rows shown
				// while pages are non-empty and below user_count.
				if(FriendSearchReceive.user_list.Length > 0 && takeOutCount.friendList < FriendSearchReceive.user_count)
				{
					savedPostData.from = (uint)takeOutCount.friendList;
		            RequestFriendSearchUser();
				}
				else
				{
		            loadingFlag = false;
				}
            }
            else
            {
				ErrorPopup(FriendSearchReceive.message);
            }
			loadingPanel.SetActive(false);
			loadingFlag = false;
		}
		#endregion

		#region RequestTalkList_Execute
		/// トーク履歴リストをもらう
		public void RequestTalkGetList(int optionFlag)
		{
			// Ensures 10 spare rows of each list kind; the page size sent is savedPostData.count.
			ListReceiptMaker(10);

			Data.TalkGetListSend TalkGetListSend = new Data.TalkGetListSend();
			TalkGetListSend.from = savedPostData.from;
			TalkGetListSend.count = savedPostData.count;
			
			Common.WWWClient TalkGetListClient = new Common.WWWClient(this,Common.StaticManager.URL_TALK_GET_LIST,false);
			TalkGetListClient.AddData("crypt", Common.WWWEncryption.EncryptWWW(TalkGetListSend));
			// optionFlag 0 fills the history tab and any other value fills the edit list; both use
			// the same request and reply type.
			if(optionFlag == 0)
			{
				TalkGetListClient.OnDone = GetTalkGetList;
			}
			else
			{
				TalkGetListClient.OnDone = GetTalkGetListForEdit;
			}
            loadingPanel.SetActive(true);
			loadingFlag = true;
			Debug.Log("RequestTalkGetList");
			TalkGetListClient.Request();
		}
		
		/// 帰ってきたら実行
		/// エラーであればエラーポップアップを表示
		/// 正常であれば、プレハブを生成してスクロールビューに表示
		public void GetTalkGetList(WWW www)
		{
            Data.TalkGetListReceive TalkGetListReceive = Common.WWWEncryption.DecryptWWW<Data.TalkGetListReceive>(www.text, true);

			Debug.Log("<color=red>TalkHistoryListSuccess</color>");
			if(TalkGetListReceive.result == 0)
			{
                // LT is the number of history rows already handed out, so this page fills rows
                // from LT upward.
                int LT = takeOutCount.talkHistory;
                int LTLength = TalkGetListReceive.talk_list.Length;
				// Clamps the page to talk_count; for example, LT 10 with 10 returned and
				// talk_count 15 places only 5.
				if(LT + LTLength > TalkGetListReceive.talk_count)
				{
					LTLength = (int)TalkGetListReceive.talk_count - LT;
				}

				for(int i = LT; i < LT + LTLength; i++)
				{
		            talkHistoryList[i].cScript.talkData = TalkGetListReceive.talk_list[i - LT];
					takeOutCount.talkHistory ++;
					talkHistoryList[i].cScript.TalkHistorySet(this);


					// A talk is hidden when its latest_comment_id equals either saved border. For
					// example, saved [45,0] with latest 45 is counted in hide and stays parked,
					// while latest 46 shows the row again after a new comment.
					if(savedTalkEditData.ContainsKey(talkHistoryList[i].cScript.talkData.user_id.ToString()))
					{
                        uint[] wda = savedTalkEditData[talkHistoryList[i].cScript.talkData.user_id.ToString()];

						if(talkHistoryList[i].cScript.talkData.latest_comment_id == wda[0])
						{
							hide ++;
						}
						else if(talkHistoryList[i].cScript.talkData.latest_comment_id == wda[1])
						{
							hide ++;
						}
						else
						{
							ObjectIntoGrid(talkHistoryList[i].cObject,talkHistoryGrid.gameObject);
							StartCoroutine(TalkHistorySpriteDownLoad(talkHistoryList[i]));
						}
					}
					else
					{
						ObjectIntoGrid(talkHistoryList[i].cObject,talkHistoryGrid.gameObject);
						StartCoroutine(TalkHistorySpriteDownLoad(talkHistoryList[i]));
					}
				}

				talkHistoryGrid.Reposition();

				// If every received talk is hidden, or none was received, the empty text appears,
				// but only while the history tab is selected; hide accumulates across pages and
				// callers reset it before a fresh load.
				if( takeOutCount.talkHistory <= hide)
				{
					if (selectedTabFlag == 0)
					{
						noHistoryTips.SetActive(true);
					}
					noFriendTips.SetActive(false);
				}
				else
				{
					noHistoryTips.SetActive(false);
					noFriendTips.SetActive(false);
				}
				
				// An empty page stops paging; otherwise from advances by the page size (not by the
				// rows shown) until talk_count rows are handed out.
				if(TalkGetListReceive.talk_list.Length == 0)
				{
					loadingFlag = false;
				}
				else if(takeOutCount.talkHistory < TalkGetListReceive.talk_count)
				{
					savedPostData.from = savedPostData.from + savedPostData.count;
		            RequestTalkGetList(0);
				}
				else
				{
		            loadingFlag = false;
				}
            }
            else
            {
				// On the scene's first load, an error returns to the title; later errors only show
				// a popup.
				ErrorPopup(TalkGetListReceive.message,sceneFirstFlag);
            }

			// Only the first history reply of the scene fades the loading screen out, then shows
			// the caution panel if it was not yet accepted.
			if(sceneFirstFlag)
			{
				Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.
					FadeOut(() => { //lambda式
					if(talkFirstCautionFlag == 0)
					{
						firstCautionPanel.SetActive(true);
					}
				});
				sceneFirstFlag = false;
			}
			loadingPanel.SetActive(false);
			loadingFlag = false;
		}

		/// <summary>
		/// Same paging and hiding rules as GetTalkGetList, but for the edit list, whose rows also
		/// store their own index.
		/// </summary>
		public void GetTalkGetListForEdit(WWW www)
		{
			Data.TalkGetListReceive TalkGetListReceive = Common.WWWEncryption.DecryptWWW<Data.TalkGetListReceive>(www.text, true);
			if(TalkGetListReceive.result == 0)
			{
                int LE = takeOutCount.talkEdit;
                int LELength = TalkGetListReceive.talk_list.Length;
				if(LE + LELength > TalkGetListReceive.talk_count)
				{
					LELength = (int)TalkGetListReceive.talk_count - LE;
				}

				for(int i = LE; i < LE + LELength; i++)
				{
		            talkEditList[i].cScript.talkData = TalkGetListReceive.talk_list[i - LE];
					takeOutCount.talkEdit ++;
					// listNumber gives the row its index in talkEditList.
					talkEditList[i].cScript.listNumber = i;
					talkEditList[i].cScript.TalkEditSet(this);


					if(savedTalkEditData.ContainsKey(talkEditList[i].cScript.talkData.user_id.ToString()))
					{
						uint[] wda = savedTalkEditData[talkEditList[i].cScript.talkData.user_id.ToString()];

						if(talkEditList[i].cScript.talkData.latest_comment_id == wda[0])
						{
							hide ++;
						}
						else if(talkEditList[i].cScript.talkData.latest_comment_id == wda[1])
						{
							hide ++;
						}
						else
						{
							ObjectIntoGrid(talkEditList[i].cObject,talkEditGrid.gameObject);
							StartCoroutine(TalkHistorySpriteDownLoad(talkEditList[i]));
						}
					}
					else
					{
						ObjectIntoGrid(talkEditList[i].cObject,talkEditGrid.gameObject);
						StartCoroutine(TalkHistorySpriteDownLoad(talkEditList[i]));
					}
				}

				talkEditGrid.Reposition();

				// If every edit row is hidden, the delete and hide buttons are removed together
				// with showing the empty text, so nothing can be selected.
				if( takeOutCount.talkEdit <= hide)
				{
					noEditTips.SetActive(true);
					editButtonDelete.SetActive(false);
					editButtonHide.SetActive(false);
				}
				else
				{
					noEditTips.SetActive(false);
					editButtonDelete.SetActive(true);
					editButtonHide.SetActive(true);
				}
				
				if(TalkGetListReceive.talk_list.Length == 0)
				{
					loadingFlag = false;
				}
				else if(takeOutCount.talkEdit < TalkGetListReceive.talk_count)
				{
					savedPostData.from = savedPostData.from + savedPostData.count;
					RequestTalkGetList(1);
				}
				else
				{
					loadingFlag = false;
				}
				// Switches the option panel from its base view to the edit list once a page has
				// arrived.
				basePanel.SetActive(false);
				editListPanel.SetActive(true);
            }
            else
            {
				ErrorPopup(TalkGetListReceive.message);
            }
			loadingPanel.SetActive(false);
			loadingFlag = false;
		}
		#endregion

		#region TalkDetail_Execute
		/// トークパネルが開くか、下スクロールして次のデータを読み込むか
		public void TalkPanelOpenFromProfile(Data.UserData userData)
		{
			// Ignored while loading, so a second open cannot start while a request is in flight.
			if(!loadingFlag)
			{
				talkingFlag = true;
				talkReadEndFlag = false;
				savedPostData.commentData = new Data.CommentData();
				savedPostData.userData = userData;
				// Parks all comment and date rows and zeroes their counters, so the new
				// conversation fills rows from index 0.
				ReceiptReset(3);
				savedPostData.from = 0;
				// Only slot 0 (the delete border) is used: a deleted conversation is requested
				// with border_comment_id, while a hidden one opens with border 0 and shows its
				// full history.
				if(savedTalkEditData.ContainsKey(userData.user_id.ToString()))
				{
                    uint[] wda = savedTalkEditData[userData.user_id.ToString()];
					savedPostData.borderCommentId = wda[0];
                }
                else
                {
                    savedPostData.borderCommentId = 0;
                }
				// Tells RequestTalkGet to show loading and GetTalkGet to set up the header and
				// avatars for this first page.
				talkOpenFirstFlag = true;
				RequestTalkGet();
			}
		}

		public void RequestTalkGet()
		{
			// Stays true until GetTalkGet runs; TalkReloadByPush and TalkReloadTimeCount wait on
			// it so reloads do not overlap a request in flight.
			requestingFlag = true;

			Data.TalkGetSend TalkGetSend = new Data.TalkGetSend();
			Debug.Log("TalkCommentListFrom:" + savedPostData.from);
            TalkGetSend.from = savedPostData.from;
			TalkGetSend.count = savedPostData.count;
			TalkGetSend.user_id = savedPostData.userData.user_id;
			TalkGetSend.border_comment_id = savedPostData.borderCommentId;
			
			Common.WWWClient TalkGetClient = new Common.WWWClient(this,Common.StaticManager.URL_TALK_GET,false);
			TalkGetClient.AddData("crypt", Common.WWWEncryption.EncryptWWW(TalkGetSend));
			TalkGetClient.OnDone = GetTalkGet;

			// The first page of a conversation shows loading; later pages and reloads send the
			// request without touching the loading UI.
			if(talkOpenFirstFlag)
			{
				
				// Opened from the list inside the scene, the screen fades in first and the request
				// is sent from the fade callback; on the talkFlag 1 path, loading is shown and the
				// request is sent at once.
				if(TalkFlag.talkFlag == 0)
				{
					Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.
					FadeIn( () => { //lambda式
						loadingPanel.SetActive(true);
						loadingFlag = true;
						
						TalkGetClient.Request();
					});
				}
				else
				{
					loadingPanel.SetActive(true);
					loadingFlag = true;
					TalkGetClient.Request();
				}
				
			}
			else
			{
				TalkGetClient.Request();
			}
		}
		
		public void GetTalkGet(WWW www)
		{
			// Cleared before anything else so waiting reload coroutines can proceed even if this
			// reply is an error.
			requestingFlag = false;
			// Ensures 100 spare comment and date rows before the page is placed, so indexing from
			// takeOutCount cannot run past the lists.
			TalkReceiptMaker(100);

			Data.TalkGetReceive TalkGetReceive = Common.WWWEncryption.DecryptWWW<Data.TalkGetReceive>(www.text, true);
			
			if(TalkGetReceive.result == 0)
			{
				reloadTimeCountFrom = 0;
				// A countdown already running keeps going with the new limit and the reset From,
				// so only one timer coroutine exists at a time.
				reloadTimeCountTo = (int)TalkGetReceive.min_reload_interval;
				if(!timeCountInOperation)
				{
					StartCoroutine(TalkReloadTimeCount());
				}
				talkPanelWidget.SetActive(true);
				// Stores the conversation data that the push handler, the notice toggle and the
				// delete option read later.
				savedPostData.talkData = TalkGetReceive.talk_data;
				TalkOptionNoticeSwitchTgr();
                int LT = takeOutCount.talkComment;
				int LTLength = TalkGetReceive.comment_list.Length;
				// Clamps the page to comment_count; for example, LT 20 with 10 returned and
				// comment_count 25 places only 5.
				if (LT + LTLength > TalkGetReceive.comment_count) {
					LTLength = (int)TalkGetReceive.comment_count - LT;
				}

				// LT == 0 means a fresh load (open, reload, post or delete), so the date rows from
				// the previous load are hidden and their counter restarts.
				if (LT == 0) {
					for (int k = 0; k < takeOutCount.talkDate; k++) {
						talkDateList [k].cObject.SetActive (false);
					}
					takeOutCount.talkDate = 0;
					readCountFlag = false;
					talkHeaderLabel.text = TalkGetReceive.talk_data.user_data.name;
					myAvatarLabel.text = myUserData.name;
					friendAvatarLabel.text = TalkGetReceive.talk_data.user_data.name;
				}
				if (TalkGetReceive.comment_list.Length > 0) {
					// Once a comment with a nonzero read_count is met, every later row in this
					// page also receives true; read counts 0, 3, 0 give false, true, true.
					bool readFlag = false;
				
					for (int i = LT; i < LT + LTLength; i++) {
						talkCommentList [i].cScript.commentData = TalkGetReceive.comment_list [i - LT];
						takeOutCount.talkComment++;
						talkCommentList [i].cObject.SetActive (true);
					
						if (talkCommentList [i].cScript.commentData.read_count != 0) {
							readFlag = true;
						}
					
						talkCommentList [i].cScript.TalkCommentSet (this, readFlag);
						ObjectIntoGrid (talkCommentList [i].cObject, TalkDragScrollViewObject);
					
						// The very first row sits at a fixed local position; every other row is
						// anchored on top of the row before it, so rows stack upward in index
						// order.
						if (i == 0) {
							talkCommentList [i].cObject.transform.localPosition = Vector3.down * 163f;
						} else if (talkCommentList [i].cScript.dateNum < talkCommentList [i - 1].cScript.dateNum) {
							TalkCommentAnchorSet (talkDateList [takeOutCount.talkDate].uiWidget, talkCommentList [i - 1].cObject);
							talkDateList [takeOutCount.talkDate].cScript.commentData = talkCommentList [i - 1].cScript.commentData;
							talkDateList [takeOutCount.talkDate].cScript.DateTimeSet ();
							ObjectIntoGrid (talkDateList [takeOutCount.talkDate].cObject, TalkDragScrollViewObject);
							TalkCommentAnchorSet (talkCommentList [i].uiWidget, talkDateList [takeOutCount.talkDate].cObject);
							talkDateList [takeOutCount.talkDate].cObject.SetActive (true);
							takeOutCount.talkDate++;
						} else {
							TalkCommentAnchorSet (talkCommentList [i].uiWidget, talkCommentList [i - 1].cObject);
						}
					}
				
					if (talkOpenFirstFlag) {
						talkHeaderLabel.text = TalkGetReceive.talk_data.user_data.name;
						myAvatarLabel.text = myUserData.name;
						friendAvatarLabel.text = TalkGetReceive.talk_data.user_data.name;
						talkPanelWidget.SetActive (true);

						// Until the user's own avatar has loaded, the friend's avatar completion
						// starts loading the user's own avatar, and only that second completion
						// hides loading and fades out.
						if (!myAvatarLoadedFlag) {
							friendSmileAvatarManager.AvatarLoadComp += () => {
								mySmileAvatarManager.AvatarLoadComp += () => {
									myAvatarLoadedFlag = true;
									loadingPanel.SetActive (false);
									Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.
										FadeOut(() => { //lambda式
										if(talkFirstCautionFlag == 0)
										{
											firstCautionPanel.SetActive(true);
										}
									});
								};
                            
								mySmileAvatarManager.InitSmileAvatar ((int)Common.StaticManager.userID, 1, (int)SmileAvatar.SmileAvatarManager.Angle.ANGLE_DEFAULT, (int)SmileAvatar.SmileAvatarManager.Biginner.BIGINNER_FALSE);
							};
						}

						// The friend avatar reloads only when the partner changed; if the user's
						// own avatar is already loaded, the friend completion alone ends the
						// loading screen.
						if (savedPostData.userData.user_id != LoadedUserID) {
							if (myAvatarLoadedFlag) {
								friendSmileAvatarManager.AvatarLoadComp += () => {
									loadingPanel.SetActive (false);
									Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.
										FadeOut(() => { //lambda式
										if(talkFirstCautionFlag == 0)
										{
											firstCautionPanel.SetActive(true);
										}
									});
								};
							}

							friendSmileAvatarManager.InitSmileAvatar ((int)savedPostData.userData.user_id, 1, (int)SmileAvatar.SmileAvatarManager.Angle.ANGLE_DEFAULT, (int)SmileAvatar.SmileAvatarManager.Biginner.BIGINNER_TRUE);
							LoadedUserID = savedPostData.userData.user_id;
						} else {
							loadingPanel.SetActive (false);
							Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.
								FadeOut(() => { //lambda式
								if(talkFirstCautionFlag == 0)
								{
									firstCautionPanel.SetActive(true);
								}
							});
						}
					
						talkOpenFirstFlag = false;
					
						// Resets the scroll view so the newly opened conversation starts from the
						// fixed start position used for the first row.
						talkUIScrollView.ResetPosition ();
						talkUIScrollView.transform.localPosition = Vector3.up * 25f;
						talkUIScrollView.panel.clipOffset = Vector2.down * 0f;
					}
				
					// Index LT + LTLength - 1 is the last row of this page. Paging ends when the
					// reply's border_comment_id exceeds that row's comment id or that id is 1; for
					// example, border 40 ends paging once a page ends at id 31.
					if (TalkGetReceive.border_comment_id > talkCommentList [LT + LTLength - 1].cScript.commentData.comment_id || talkCommentList [LT + LTLength - 1].cScript.commentData.comment_id == 1) {
						talkReadEndFlag = true;
					} else {
						talkReadEndFlag = false;
					}
				
					// upperAnchor goes on the last row of the page and bottomAnchor on its first
					// row, which ScrollViewOnDrag uses to trigger paging and row hiding.
					upperAnchor.transform.parent = talkCommentList [LT + LTLength - 1].cObject.transform;
					upperAnchor.transform.localPosition = Vector3.zero;
					upperAnchorInt = LT + LTLength - 1;
				
					bottomAnchor.transform.parent = talkCommentList [LT].cObject.transform;
					bottomAnchor.transform.localPosition = Vector3.zero;
					bottomAnchorInt = LT;
				
					// The next page starts after every comment shown so far.
					savedPostData.from = (uint)takeOutCount.talkComment;
					loadingFlag = false;

				} else {
					// An empty reply still sets up the header and avatars on first open, and it
					// marks the end so dragging requests nothing more.
					if (talkOpenFirstFlag) {
						talkHeaderLabel.text = TalkGetReceive.talk_data.user_data.name;
						myAvatarLabel.text = myUserData.name;
						friendAvatarLabel.text = TalkGetReceive.talk_data.user_data.name;
						talkPanelWidget.SetActive (true);
					
						if (!myAvatarLoadedFlag) {
							friendSmileAvatarManager.AvatarLoadComp += () => {
								mySmileAvatarManager.AvatarLoadComp += () => {
									myAvatarLoadedFlag = true;
									loadingPanel.SetActive (false);
									Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.
										FadeOut(() => { //lambda式
										if(talkFirstCautionFlag == 0)
										{
											firstCautionPanel.SetActive(true);
										}
									});
								};
							
								mySmileAvatarManager.InitSmileAvatar ((int)Common.StaticManager.userID, 1, (int)SmileAvatar.SmileAvatarManager.Angle.ANGLE_DEFAULT, (int)SmileAvatar.SmileAvatarManager.Biginner.BIGINNER_FALSE);
							};
						}
						if (savedPostData.userData.user_id != LoadedUserID) {
							if (myAvatarLoadedFlag) {
								friendSmileAvatarManager.AvatarLoadComp += () => {
									loadingPanel.SetActive (false);
									Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.
										FadeOut(() => { //lambda式
										if(talkFirstCautionFlag == 0)
										{
											firstCautionPanel.SetActive(true);
										}
									});
								};
							}

							friendSmileAvatarManager.InitSmileAvatar ((int)savedPostData.userData.user_id, 1, (int)SmileAvatar.SmileAvatarManager.Angle.ANGLE_DEFAULT, (int)SmileAvatar.SmileAvatarManager.Biginner.BIGINNER_TRUE);

							LoadedUserID = savedPostData.userData.user_id;
						} else {
							loadingPanel.SetActive (false);
							Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.
								FadeOut(() => { //lambda式
								if(talkFirstCautionFlag == 0)
								{
									firstCautionPanel.SetActive(true);
								}
							});
						}
					
						talkOpenFirstFlag = false;
					} else {
						loadingPanel.SetActive (false);
						Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.
							FadeOut(() => { //lambda式
							if(talkFirstCautionFlag == 0)
							{
								firstCautionPanel.SetActive(true);
							}
						});
					}
					talkReadEndFlag = true;
					loadingFlag = false;
				}
				// Loading is always hidden here, whatever branch ran above.
				loadingPanel.SetActive(false);
				// Only when this scene shows the list, and the history tab is selected, is the
				// selected talk's preview text refreshed: the comment text for plain messages, or
				// a stamp notice that depends on who sent it.
				if(TalkFlag.talkFlag == 0)
				{
					if(selectedTabFlag == 0)
					{
						if(savedPostData.talkData.latest_comment_stamp_flag == 0)
						{
							selectedLatestLabel.text = savedPostData.talkData.latest_comment;
						}
						else if(savedPostData.talkData.latest_comment_user_id == Common.StaticManager.userID)
						{
							selectedLatestLabel.text = "スタンプを送信しました。";
						}
						else
						{
							selectedLatestLabel.text = "相手がスタンプを送信しました。";
						}
					}
				}
				
            }
            else
            {
				// On error, the loading screen fades out and the caution panel may still appear,
				// then ErrorPopup shows the message.
				Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.
				FadeOut(() => { //lambda式
					if(talkFirstCautionFlag == 0)
					{
						firstCautionPanel.SetActive(true);
					}
				});
				ErrorPopup(TalkGetReceive.message);
            }
		}

		public IEnumerator FadeOutWait()
		{
			// Waits half a second, then runs the same fade-out and caution check used after
			// loading a conversation.
			yield return new WaitForSeconds(0.5f);
			Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.
				FadeOut(() => { //lambda式
				if(talkFirstCautionFlag == 0)
				{
					firstCautionPanel.SetActive(true);
				}
			});
		}
		#endregion

		/// アイテム一覧を取得する
		public void RequestItemStampGetList()
		{
			// The send object carries no fields set here; the reply handler reads only result and
			// message.
			Data.ItemStampGetListSend ItemStampGetSend = new Data.ItemStampGetListSend();
			Common.WWWClient ItemStampGetClient = new Common.WWWClient(this,Common.StaticManager.URL_ITEM_STAMP_GET_LIST,false);
			ItemStampGetClient.AddData("crypt", Common.WWWEncryption.EncryptWWW(ItemStampGetSend));
			ItemStampGetClient.OnDone = GetItemStampGetList;
			loadingPanel.SetActive(true);
			loadingFlag = true;
			ItemStampGetClient.Request();
		}

		/// 帰ってきたら実行
		/// エラーであればエラーポップアップを表示
		public void GetItemStampGetList(WWW www)
		{
			Data.ItemStampGetListReceive ItemStampGetListReceive = Common.WWWEncryption.DecryptWWW<Data.ItemStampGetListReceive>(www.text, true);
			
			loadingPanel.SetActive(false);
			loadingFlag = false;
            // Loading is cleared before the result check, so it ends the same way whether or not
            // the request succeeded.
            if(ItemStampGetListReceive.result != 0)
            {
				ErrorPopup(ItemStampGetListReceive.message); 
            }
		}
		
		#region TalkUserOption_Execute
		/// ユーザーリストの一番上の歯車をクリックした時
		public void RequestTalkGetUserOption()
		{
			// Sends an empty request; the reply carries the user's talk option settings.
			Data.TalkGetUserOptionSend TalkGetUserOptionSend = new Data.TalkGetUserOptionSend();
			Common.WWWClient TalkGetUserOptionClient = new Common.WWWClient(this,Common.StaticManager.URL_TALK_GET_USER_OPTION,false);
			TalkGetUserOptionClient.AddData("crypt", Common.WWWEncryption.EncryptWWW(TalkGetUserOptionSend));
			TalkGetUserOptionClient.OnDone = GetTalkGetUserOption;
			loadingPanel.SetActive(true);
			loadingFlag = true;
			TalkGetUserOptionClient.Request();
		}

		/// 帰ってきたら実行
		/// エラーであればエラーポップアップを表示
		/// 正常であれば、オプションパネルを表示
		public void GetTalkGetUserOption(WWW www)
		{
			Data.TalkGetUserOptionReceive TalkGetUserOptionReceive = Common.WWWEncryption.DecryptWWW<Data.TalkGetUserOptionReceive>(www.text, true);

            if(TalkGetUserOptionReceive.result == 0)
            {
				// Both flags are kept in savedPostData because PostTalkUserOptionUpdateExecute
				// sends them back together.
				savedPostData.allowCommentPostFlag = TalkGetUserOptionReceive.talk_option_data.allow_comment_post_flag;
				savedPostData.pnTalkCommentFlag = TalkGetUserOptionReceive.talk_option_data.pn_talk_comment_flag;

				// allowCommentPostFlag 0 gives the on button "switch_on02" and the off button
				// "switch_off01", and any other value swaps them.
				if(savedPostData.allowCommentPostFlag == 0)
				{
					allowTalkOnButton.normalSprite = "switch_on02";
					allowTalkOffButton.normalSprite = "switch_off01";
				}
				else
				{
					allowTalkOnButton.normalSprite = "switch_on01";
					allowTalkOffButton.normalSprite = "switch_off02";
				}
			
				// The option panel opens on its base view; the permit and edit views are reached
				// from there.
				optionPanelWidget.SetActive(true);
				basePanel.SetActive(true);
			}
			else
			{
				ErrorPopup(TalkGetUserOptionReceive.message);
			}
            loadingPanel.SetActive(false);
			loadingFlag = false;
		}
		#endregion

		#region Post_TalkCommentAdd_Execute
		/// トーク詳細の送信ボタン、またはスタンプボタンを押したとき
		public void PostTalkCommentAddExecute()
		{
			Data.TalkCommentAddExecuteSend TalkCommentAddExecuteSend = new Data.TalkCommentAddExecuteSend();
			TalkCommentAddExecuteSend.user_id = savedPostData.userData.user_id;
			// The text and stamp flag must already be in savedPostData.commentData;
			// TalkCommentOnSubmit and the stamp buttons fill them before calling.
			TalkCommentAddExecuteSend.talk_comment = savedPostData.commentData.comment;
			TalkCommentAddExecuteSend.stamp_flag = savedPostData.commentData.stamp_flag;
			Common.WWWClient TalkCommentAddExecuteClient = new Common.WWWClient(this,Common.StaticManager.URL_TALK_COMMENT_ADD_EXECUTE,false);
			TalkCommentAddExecuteClient.AddData("crypt", Common.WWWEncryption.EncryptWWW(TalkCommentAddExecuteSend));
			TalkCommentAddExecuteClient.OnDone = CheckTalkCommentAddExecute;
			// loadingFlag blocks further sends until the reload finishes, and menuOpenFlag pauses
			// the reload countdown while the post is in flight; no loading panel is shown.
			loadingFlag = true;
			menuOpenFlag = true;
			TalkCommentAddExecuteClient.Request();
		}

		/// 帰ってきたら実行
		/// エラーであればエラーポップアップを表示
		/// 正常であれば、トークを再読み込み
		public void CheckTalkCommentAddExecute(WWW www)
		{
			Data.TalkCommentAddExecuteReceive TalkCommentAddExecuteReceive = Common.WWWEncryption.DecryptWWW<Data.TalkCommentAddExecuteReceive>(www.text, true);
			
            if(TalkCommentAddExecuteReceive.result == 0)
            {
	            // On success every row is parked and paging restarts from 0, so the reload shows
	            // the new comment from the start position; loadingFlag is cleared later by
	            // GetTalkGet.
	            ReceiptReset(3);
				menuOpenFlag = false;

				savedPostData.commentData = new Data.CommentData();
				savedPostData.from = 0;
				takeOutCount.talkComment = 0;
				takeOutCount.talkDate = 0;
				stampPanel.SetActive(false);
				sendCommentInput.value = string.Empty;
				// Clears the label too, because TalkCommentOnSubmit set it to a sending message.
				sendCommentInput.label.text = string.Empty;
	            talkUIScrollView.ResetPosition();
	            RequestTalkGet();
            }
            else
            {
				menuOpenFlag = false;
				sendCommentInput.label.text = string.Empty;
				ErrorPopup(TalkCommentAddExecuteReceive.message);
            }
		}
		#endregion

		#region Post_TalkCommentUpdate_Execute
		/// トーク詳細で編集を確実させるための作動
		public void PostTalkCommentUpdateExecute()
		{
			Data.TalkCommentUpdateExecuteSend TalkCommentUpdateSend = new Data.TalkCommentUpdateExecuteSend();
			TalkCommentUpdateSend.user_id = savedPostData.userData.user_id;
			// comment_id and the new text both come from savedPostData.commentData, which must
			// hold the comment chosen for editing.
			TalkCommentUpdateSend.comment_id = savedPostData.commentData.comment_id;
			TalkCommentUpdateSend.update_list = new Data.UpdateList();
			TalkCommentUpdateSend.update_list.talk_comment = savedPostData.commentData.comment;
			Common.WWWClient TalkCommentUpdateClient = new Common.WWWClient(this,Common.StaticManager.URL_TALK_COMMENT_UPDATE_EXECUTE,false);
			TalkCommentUpdateClient.AddData("crypt", Common.WWWEncryption.EncryptWWW(TalkCommentUpdateSend));
			TalkCommentUpdateClient.OnDone = CheckTalkCommentUpdateExecute;
			loadingPanel.SetActive(true);
			loadingFlag = true;
			TalkCommentUpdateClient.Request();
		}

		/// 帰ってきたら実行
		/// エラーであればエラーポップアップを表示
		public void CheckTalkCommentUpdateExecute(WWW www)
		{
			Data.TalkCommentUpdateExecuteReceive TalkCommentUpdateReceive = Common.WWWEncryption.DecryptWWW<Data.TalkCommentUpdateExecuteReceive>(www.text, true);
			
			// A successful update only ends loading; the conversation is not reloaded here.
			loadingPanel.SetActive(false);
			loadingFlag = false;
            if(TalkCommentUpdateReceive.result != 0)
            {
				ErrorPopup(TalkCommentUpdateReceive.message);
            }
		}
		#endregion

		#region Post_TalkCommentDelete_Execute
		/// トーク詳細で削除を確実させるための作動
		public void PostTalkCommentDeleteExecute()
		{
			Data.TalkCommentDeleteExecuteSend TalkCommentDeleteSend = new Data.TalkCommentDeleteExecuteSend();
			TalkCommentDeleteSend.user_id = savedPostData.userData.user_id;
			// Deletes the comment held in savedPostData.commentData for the current partner.
			TalkCommentDeleteSend.comment_id = savedPostData.commentData.comment_id;
			Common.WWWClient TalkCommentDeleteClient = new Common.WWWClient(this,Common.StaticManager.URL_TALK_COMMENT_DELETE_EXECUTE,false);
			TalkCommentDeleteClient.AddData("crypt", Common.WWWEncryption.EncryptWWW(TalkCommentDeleteSend));
			TalkCommentDeleteClient.OnDone = CheckTalkCommentDeleteExecute;
			loadingPanel.SetActive(true);
			loadingFlag = true;
			TalkCommentDeleteClient.Request();
		}

		/// 帰ってきたら実行
		/// エラーであればエラーポップアップを表示
		/// 正常であれば、トークを再読み込み
		public void CheckTalkCommentDeleteExecute(WWW www)
		{
			Data.TalkCommentDeleteExecuteReceive TalkCommentDeleteReceive = Common.WWWEncryption.DecryptWWW<Data.TalkCommentDeleteExecuteReceive>(www.text, true);
			
            if(TalkCommentDeleteReceive.result == 0)
            {
				// Rows are parked and the scroll view reset as soon as the popup appears, and the
				// conversation reloads only when OK is pressed; loadingFlag stays set from the
				// request until GetTalkGet clears it.
				Common.Popup talkCommentDeletePopup = Common.Popup.Show("メッセージを削除しました。", 
                Common.PopupType.OK, 100, -5.0f);
				ReceiptReset(3);
				talkUIScrollView.ResetPosition();
                talkCommentDeletePopup.OnClickOk += () => {
					menuOpenFlag = false;
					myTalkOptionPanel.SetActive(false);
					myStampOptionPanel.SetActive(false);
					savedPostData.commentData = new Data.CommentData();
					savedPostData.from = 0;
					takeOutCount.talkComment = 0;
					takeOutCount.talkDate = 0;
					stampPanel.SetActive(false);
		            RequestTalkGet();
		        };
            }
            else
            {
				ErrorPopup(TalkCommentDeleteReceive.message);
            }
		}
		#endregion

		#region Post_TalkUserOptionUpdate_Execute
		/// 許諾設定で送信ボタンを押したとき
		public void PostTalkUserOptionUpdateExecute()
		{
			Data.TalkUserOptionUpdateExecuteSend TalkMemberOptionUpdateSend = new Data.TalkUserOptionUpdateExecuteSend();
			TalkMemberOptionUpdateSend.update_list = new Data.UpdateList();
			// Both flags are sent together; the permit buttons set allowCommentPostFlag before
			// calling, and pnTalkCommentFlag keeps the value read in GetTalkGetUserOption.
			TalkMemberOptionUpdateSend.update_list.pn_talk_comment_flag = savedPostData.pnTalkCommentFlag;
			TalkMemberOptionUpdateSend.update_list.allow_comment_post_flag = savedPostData.allowCommentPostFlag;
			Common.WWWClient TalkMemberOptionUpdateClient = new Common.WWWClient(this,Common.StaticManager.URL_TALK_USER_OPTION_UPDATE_EXECUTE,false);
			TalkMemberOptionUpdateClient.AddData("crypt", Common.WWWEncryption.EncryptWWW(TalkMemberOptionUpdateSend));
			TalkMemberOptionUpdateClient.OnDone = CheckTalkUserOptionUpdateExecute;
			loadingPanel.SetActive(true);
			loadingFlag = true;
			TalkMemberOptionUpdateClient.Request();
		}

		/// 帰ってきたら実行
		/// エラーであればエラーポップアップを表示
		/// 正常であれば、許諾ボタンの表示を切り替え
		public void CheckTalkUserOptionUpdateExecute(WWW www)
		{
			Data.TalkUserOptionUpdateExecuteReceive TalkUserOptionUpdateReceive = Common.WWWEncryption.DecryptWWW<Data.TalkUserOptionUpdateExecuteReceive>(www.text, true);

            if(TalkUserOptionUpdateReceive.result == 0)
            {
				// Same sprite mapping as GetTalkGetUserOption, applied only after the server
				// accepts the change.
				if(savedPostData.allowCommentPostFlag == 0)
				{
					allowTalkOnButton.normalSprite = "switch_on02";
					allowTalkOffButton.normalSprite = "switch_off01";
				}
				else
				{
					allowTalkOnButton.normalSprite = "switch_on01";
					allowTalkOffButton.normalSprite = "switch_off02";
				}
            }
            else
            {
				ErrorPopup(TalkUserOptionUpdateReceive.message);
            }
			menuOpenFlag = false;
            loadingPanel.SetActive(false);
			loadingFlag = false;
		}
		#endregion

		#region Post_TalkMemberOption_Execute
		/// トークの最初の画面の歯車を押したとき
		public void PostTalkMemberOptionUpdateExecute()
		{
			Data.TalkMemberOptionUpdateExecuteSend TalkMemberOptionUpdateSend = new Data.TalkMemberOptionUpdateExecuteSend();
			TalkMemberOptionUpdateSend.user_id = savedPostData.userData.user_id;
			TalkMemberOptionUpdateSend.update_list = new Data.UpdateList();
			// Sends the opposite of the current notice flag for this partner; for example, 0 sends
			// 1.
			if(savedPostData.talkData.pn_talk_comment_flag == 0)
			{
				TalkMemberOptionUpdateSend.update_list.pn_talk_comment_flag = 1;
			}
			else
			{
				TalkMemberOptionUpdateSend.update_list.pn_talk_comment_flag = 0;
			}
			Common.WWWClient TalkMemberOptionUpdateClient = new Common.WWWClient(this,Common.StaticManager.URL_TALK_MEMBER_OPTION_UPDATE_EXECUTE,false);
			TalkMemberOptionUpdateClient.AddData("crypt", Common.WWWEncryption.EncryptWWW(TalkMemberOptionUpdateSend));
			TalkMemberOptionUpdateClient.OnDone = CheckTalkMemberOptionUpdateExecute;
			TalkMemberOptionUpdateClient.Request();
			loadingPanel.SetActive(true);
			loadingFlag = true;
		}

		/// 帰ってきたら実行
		/// エラーであればエラーポップアップを表示
		/// 正常であれば、通知設定の表示を切り替え
		public void CheckTalkMemberOptionUpdateExecute(WWW www)
		{
			Data.TalkMemberOptionUpdateExecuteReceive TalkMemberOptionUpdateReceive = Common.WWWEncryption.DecryptWWW<Data.TalkMemberOptionUpdateExecuteReceive>(www.text, true);

            if(TalkMemberOptionUpdateReceive.result == 0)
            {
				// The local flag flips only after success, then TalkOptionNoticeSwitchTgr redraws;
				// a flag of 0 becomes 1, which selects "img_intalkset02" and hides the notice
				// icon.
				if(savedPostData.talkData.pn_talk_comment_flag == 0)
				{
					savedPostData.talkData.pn_talk_comment_flag = 1;
				}
				else
				{
					savedPostData.talkData.pn_talk_comment_flag = 0;
				}

				TalkOptionNoticeSwitchTgr();
            }
            else
            {
				ErrorPopup(TalkMemberOptionUpdateReceive.message);
            }

            loadingPanel.SetActive(false);
			loadingFlag = false;
		}
		#endregion

		#region Error to Title
		/// エラー時のポップアップ生成
		/// titleFlagがOnの時はエラー起きたらタイトルへ戻る
		public void ErrorPopup(string error, bool titleFlag = false)
		{
			// Always fades out any loading screen and clears loading first, so an error never
			// leaves the scene blocked behind it.
			Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.
				FadeOut(null);
			loadingPanel.SetActive(false);
			loadingFlag = false;
			// With titleFlag, a line saying the app will return to the title is appended, and OK
			// fades in and loads the "Title" scene.
			error = titleFlag ? error + "\nタイトルに戻ります。" : error;
			Common.Popup errorPopup = Common.Popup.Show(error, Common.PopupType.OK, 100, -5.0f);
			if(titleFlag)
			{
				errorPopup.OnClickOk += () => { Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.
						         FadeIn(() => {//lambda式
							Common.CLifeSceneManager.LoadScene("Title");
						}); };
			}
		}
		#endregion

		//============================
		// 便利
		//============================



		#region ObjectIntoGrid
		/// オブジェクトをgridオブジェクトへ格納し、scale値を1に指定
		public void ObjectIntoGrid(GameObject child, GameObject parent)
		{
			// Setting transform.parent keeps world scale, which can leave a different localScale
			// under the grid, so it is reset to 1.
			child.transform.parent = parent.transform;
			child.transform.localScale = Vector3.one;
		}
		#endregion
		
		#region TalkCommentAnchorSet
		/// コンポーネントに紐づいている上部アンカーを指定したオブジェクトに移動
		public void TalkCommentAnchorSet(UIWidget uiWidget, GameObject target)
		{
		    // In NGUI, relative 1 on a vertical anchor is the target's top edge, so the widget's
		    // bottom sits 30 units above the target; this is how comment and date rows stack
		    // upward.
		    uiWidget.bottomAnchor.Set(
		        target.transform
		        , 1f, 30f);
		    // Applies the new anchor at once instead of waiting for NGUI's next anchor update.
		    uiWidget.ResetAndUpdateAnchors();
		}
		#endregion
		#region ReceiptReset
		/// リストをscrollviewから全て外す
		public void ReceiptReset(int type)
		{
			Debug.Log("<color=blue>ReceiptReset</color>");
			// Rows are never destroyed: each case reparents every created row of one kind to
			// receiptPanel and zeroes only its takeOutCount, so receiptCount keeps counting the
			// rows available for reuse. Codes other than 0 to 3 do nothing.
			switch(type)
			{
			case 0: // トーク履歴
				for(int i = 0; i < talkHistoryList.Count; i++)
				{
					talkHistoryList[i].cObject.transform.parent = receiptPanel.transform;
					talkHistoryList[i].cObject.transform.localScale = Vector3.one;
				}
				takeOutCount.talkHistory = 0;
				break;
			case 1: // 友だち
				for(int i = 0; i < talkFriendList.Count; i++)
				{
					talkFriendList[i].cObject.transform.parent = receiptPanel.transform;
					talkFriendList[i].cObject.transform.localScale = Vector3.one;
				}
				takeOutCount.friendList = 0;
				break;
			case 2: // 編集
				for(int i = 0; i < talkEditList.Count; i++)
				{
					talkEditList[i].cObject.transform.parent = receiptPanel.transform;
					talkEditList[i].cObject.transform.localScale = Vector3.one;
				}
				takeOutCount.talkEdit = 0;
				break;
			case 3: // トーク詳細
				for(int i = 0; i < talkCommentList.Count; i++)
				{
					talkCommentList[i].cObject.transform.parent = receiptPanel.transform;
					talkCommentList[i].cObject.transform.localScale = Vector3.one;
					// Conversation rows are also moved to world y 5 after parking, in addition to
					// being reparented.
					talkCommentList[i].cObject.transform.position = Vector3.up*5f;
				}
				takeOutCount.talkComment = 0;
              
				for(int i = 0; i < talkDateList.Count; i++)
				{
					talkDateList[i].cObject.transform.parent = receiptPanel.transform;
					talkDateList[i].cObject.transform.localScale = Vector3.one;
					talkDateList[i].cObject.transform.position = Vector3.up*5f;
				}
				takeOutCount.talkDate = 0;
				break;
			default:
				break;
			}
		}
		#endregion

		#region ReloadButton
		/// トークを再度読み込む
		public void ReloadButtonTest()
		{
			// Does not park rows: with from and both counters at 0, GetTalkGet overwrites rows
			// from index 0 and hides old date rows in its LT == 0 branch.
			savedPostData.commentData = new Data.CommentData();
			savedPostData.from = 0;
			takeOutCount.talkComment = 0;
			takeOutCount.talkDate = 0;
			stampPanel.SetActive(false);
            RequestTalkGet();
        }
		#endregion

		#region FirstCautionButtonOnClick

		/// 強制連絡ポップアップ上の「同意してトークに入」ボタンを押したとき
		public void FirstCautionAgreeButtonOnClick()
		{
			// Writing 1 means Start reads the caution as accepted on later visits, so
			// firstCautionPanel is not shown again.
			PlayerPrefs.SetInt(talkFirstCautionPPKey, 1);
			talkFirstCautionFlag = 1;
			firstCautionPanel.SetActive(false);
		}

		/// 強制連絡ポップアップ上の「キャンセルして戻る」ボタンを押したとき
		public void FirstCautionDisAgreeButtonOnClick()
		{			
			// Clears TalkFlag before leaving, so the direct-conversation state does not carry into
			// the previous scene.
			TalkFlag.ReSet();
			
			Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.
				FadeIn (() => { //lambda式
				Common.CLifeSceneManager.LoadPrevScene();
			});
		}
		#endregion

		#region ReportButtonOnClick
		/// トーク詳細オプションの「通報する」ボタンを押したとき
		public void ReportButtonOnClick()
		{
			// Keeps the reload countdown paused while the report popup is open; both OK and cancel
			// clear it.
			menuOpenFlag = true;
			Report.ReportPopup reportPopup =  Report.ReportPopup.Show(savedPostData.userData.user_id, Report.TargetType.Talk, savedPostData.commentData.comment_id, 0, 0, 50, -5f);
			reportPopup.OnClickOk += () => {
				menuOpenFlag = false;
			};
			reportPopup.OnClickCancel += () => {
				menuOpenFlag = false;
			};
			friendTalkOptionPanel.SetActive(false);
		}
		#endregion

		#region ExitButtonOnClick
		/// トーク詳細から出る
		public void ExitButtonOnClick()
		{
			Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.
				FadeIn (() => { //lambda式
				// TalkFlag is reset inside the fade callback, just before the top scene loads.
				TalkFlag.ReSet();
                
				Common.CLifeSceneManager.LoadTopScene();
			});
		}
		#endregion

		#region LoadPrevSceneButtonOnClick
		/// 前の画面へ戻る
		public void LoadPrevSceneButtonOnClick()
		{
			Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.
				FadeIn (() => { //lambda式
				TalkFlag.ReSet();
				Common.CLifeSceneManager.LoadPrevScene();
			});
		}
		#endregion

		#region TalkCommentOnSubmit
		/// トーク画面で送信ボタン押したときに送信を行う
		public void TalkCommentOnSubmit(UIInput uiInput)
		{
            // Ignored while a request is loading. Only an exactly empty value is rejected, so
            // whitespace-only text is sent.
            if(!loadingFlag)
            {
				if(uiInput.value == string.Empty)
				{
					Common.Popup.Show("メッセージが入力されていません。", Common.PopupType.OK, 100, -5.0f);
				}
				else if(NGWordCheck(uiInput.value))
				{
					// A message matching an NG word is sent only if the user presses OK on the
					// warning; cancelling leaves the input unchanged.
					Common.Popup ngPopup = Common.Popup.Show(ngTips, Common.PopupType.OK_Cancel, 100, -5.0f);
					ngPopup.OnClickOk += () => {
					    savedPostData.commentData.stamp_flag = 0;
					    // GetTalkCommentWidth inserts line breaks before sending, so the stored
					    // comment already contains the wrapped lines.
					    savedPostData.commentData.comment = GetTalkCommentWidth(uiInput.value);
					    PostTalkCommentAddExecute();
					    uiInput.value = string.Empty;
						uiInput.label.text = "送信中..."; //okしないで送信せず戻った時用のラベル消し
					};
				}
				else
				{
				    savedPostData.commentData.stamp_flag = 0;
				    savedPostData.commentData.comment = GetTalkCommentWidth(uiInput.value);
				    PostTalkCommentAddExecute();
				    uiInput.value = string.Empty;
			    	uiInput.label.text = "送信中..."; //okしないで送信せず戻った時用のラベル消し
				}
            }
		}

		/// CheckNGWord
		public bool NGWordCheck(string input)
		{
			// Returns true at the first word found anywhere in the input, ignoring case ordinally,
			// so "ABC" matches the word "abc"; it needs GetNGWord to have assigned ngWordString.
			for(int i=0; i<ngWordString.Length; i++)
			{
				if(input.IndexOf(ngWordString[i],System.StringComparison.OrdinalIgnoreCase) >= 0)
				{
					return true;
				}
			}
			return false;
		}
		#endregion


        #region TalkOption
		/// トーク詳細で自分のコメントを削除する確認ポップアップを出す
		public void TalkDeleteButtonOnClick()
		{
            if(!(loadingFlag))
            {
                // loadingFlag is set before the popup, so other actions are blocked while it is
                // open; cancel clears it, and OK leaves it set through the delete and reload.
                loadingFlag = true;
                Common.Popup deletePopup = Common.Popup.Show("本当に削除しますか？", 
                Common.PopupType.OK_Cancel, 100, -5.0f);
                deletePopup.OnClickOk += () => {
                    PostTalkCommentDeleteExecute();
                };
                deletePopup.OnClickCancel += () => {
                    loadingFlag = false;
                };
            }
		}
		#endregion
		#region Stamps
		/// スタンプ送信ボタン(01)
		public void StampClick01()
		{
			if(!loadingFlag)
			{
                // Each stamp button sends stamp_flag 1 with stampItemId plus a two-digit suffix; a
                // stampItemId of 7 gives "7-01". The other buttons differ only in the suffix, from
                // -02 to -16.
                savedPostData.commentData.stamp_flag = 1;
			    savedPostData.commentData.comment = savedPostData.stampItemId + "-01";
			    PostTalkCommentAddExecute();
            }
		}

		/// スタンプ送信ボタン(02)
		public void StampClick02()
		{
			if(!loadingFlag)
			{
                savedPostData.commentData.stamp_flag = 1;
			    savedPostData.commentData.comment = savedPostData.stampItemId + "-02";
			    PostTalkCommentAddExecute();
            }
		}

		/// スタンプ送信ボタン(03)
		public void StampClick03()
		{
			if(!loadingFlag)
			{
                savedPostData.commentData.stamp_flag = 1;
			    savedPostData.commentData.comment = savedPostData.stampItemId + "-03";
			    PostTalkCommentAddExecute();
            }
		}

		/// スタンプ送信ボタン(04)
		public void StampClick04()
		{
			if(!loadingFlag)
			{
                savedPostData.commentData.stamp_flag = 1;
			    savedPostData.commentData.comment = savedPostData.stampItemId + "-04";
			    PostTalkCommentAddExecute();
            }
		}

		/// スタンプ送信ボタン(05)
		public void StampClick05()
		{
			if(!loadingFlag)
			{
                savedPostData.commentData.stamp_flag = 1;
			    savedPostData.commentData.comment = savedPostData.stampItemId + "-05";
			    PostTalkCommentAddExecute();
            }
		}

		/// スタンプ送信ボタン(06)
		public void StampClick06()
		{
			if(!loadingFlag)
			{
                savedPostData.commentData.stamp_flag = 1;
			    savedPostData.commentData.comment = savedPostData.stampItemId + "-06";
			    PostTalkCommentAddExecute();
            }
		}

		/// スタンプ送信ボタン(07)
		public void StampClick07()
		{
			if(!loadingFlag)
			{
                savedPostData.commentData.stamp_flag = 1;
			    savedPostData.commentData.comment = savedPostData.stampItemId + "-07";
			    PostTalkCommentAddExecute();
            }
		}

		/// スタンプ送信ボタン(08)
		public void StampClick08()
		{
			if(!loadingFlag)
			{
                savedPostData.commentData.stamp_flag = 1;
			    savedPostData.commentData.comment = savedPostData.stampItemId + "-08";
			    PostTalkCommentAddExecute();
            }
		}

		/// スタンプ送信ボタン(09)
		public void StampClick09()
		{
			if(!loadingFlag)
			{
                savedPostData.commentData.stamp_flag = 1;
			    savedPostData.commentData.comment = savedPostData.stampItemId + "-09";
			    PostTalkCommentAddExecute();
            }
		}

		/// スタンプ送信ボタン(10)
		public void StampClick10()
		{
			if(!loadingFlag)
			{
                savedPostData.commentData.stamp_flag = 1;
			    savedPostData.commentData.comment = savedPostData.stampItemId + "-10";
			    PostTalkCommentAddExecute();
            }
		}

		/// スタンプ送信ボタン(11)
		public void StampClick11()
		{
			if(!loadingFlag)
			{
                savedPostData.commentData.stamp_flag = 1;
			    savedPostData.commentData.comment = savedPostData.stampItemId + "-11";
			    PostTalkCommentAddExecute();
            }
		}

		/// スタンプ送信ボタン(12)
		public void StampClick12()
		{
			if(!loadingFlag)
			{
                savedPostData.commentData.stamp_flag = 1;
			    savedPostData.commentData.comment = savedPostData.stampItemId + "-12";
			    PostTalkCommentAddExecute();
            }
		}

		/// スタンプ送信ボタン(13)
		public void StampClick13()
		{
			if(!loadingFlag)
			{
                savedPostData.commentData.stamp_flag = 1;
			    savedPostData.commentData.comment = savedPostData.stampItemId + "-13";
			    PostTalkCommentAddExecute();
            }
		}

		/// スタンプ送信ボタン(14)
		public void StampClick14()
		{
			if(!loadingFlag)
			{
                savedPostData.commentData.stamp_flag = 1;
			    savedPostData.commentData.comment = savedPostData.stampItemId + "-14";
			    PostTalkCommentAddExecute();
            }
		}

		/// スタンプ送信ボタン(15)
		public void StampClick15()
		{
			if(!loadingFlag)
			{
                savedPostData.commentData.stamp_flag = 1;
			    savedPostData.commentData.comment = savedPostData.stampItemId + "-15";
			    PostTalkCommentAddExecute();
            }
		}

		/// スタンプ送信ボタン(16)
		public void StampClick16()
		{
			if(!loadingFlag)
			{
                savedPostData.commentData.stamp_flag = 1;
			    savedPostData.commentData.comment = savedPostData.stampItemId + "-16";
			    PostTalkCommentAddExecute();
            }
		}
		#endregion


		#region TalkOption
		/// トーク詳細のオプションパネルの「削除」ボタンを押したとき
		public void TalkDeleteOptionButtonOnClick()
		{
			// If the latest comment id already equals the border, everything up to the latest
			// comment is already deleted locally, so there is nothing to delete.
			if(savedPostData.talkData.latest_comment_id == savedPostData.borderCommentId)
			{
				Common.Popup.Show("削除できるトークがありません。", 
                            Common.PopupType.OK, 100, -5.0f);
			}
			else
			{
			string savedString = string.Empty;
			string savedKey = savedPostData.userData.user_id.ToString();
			Common.Popup EditDeletePopup =  Common.Popup.Show("削除するとお使いの端末では\nこれまでのメッセージが見られなくなり\nリスト上からも消えます。\n相手側のメッセージは削除されません。\n\n※友だちは解除されません。", 
			                                                  Common.PopupType.OK_Cancel, 100, -5.0f);
			EditDeletePopup.OnClickOk += () => {
				if(savedTalkEditData.ContainsKey(savedKey))
				{
					uint[] WPdata = savedTalkEditData[savedKey];
					// Row 0 is the first row of the latest fresh load, so its comment id becomes
					// the new delete border in slot 0; the hide border in slot 1 is kept.
					WPdata[0] = talkCommentList[0].cScript.commentData.comment_id;
					savedTalkEditData[savedKey] = WPdata;
				}
				else
				{
					uint[] addData = new uint[2];
					addData[0] = talkCommentList[0].cScript.commentData.comment_id;
					addData[1] = 0;
					savedTalkEditData.Add(savedKey,addData);
				}
				
				foreach(string key in savedTalkEditData.Keys)
				{
					// The whole string is rebuilt from the dictionary on each save; {"12":[30,0]}
					// becomes "12:30,0/", the format SavedEditDataLoad parses.
					savedString = savedString + key + ":" + savedTalkEditData[key][0] + "," + savedTalkEditData[key][1] + "/";
				}
				
				PlayerPrefs.SetString(talkEditDataPPKey,savedString);
				savedPostData.from = 0;
				// Updates the border in memory too, so a later open or delete in this session uses
				// the new value.
				savedPostData.borderCommentId = savedTalkEditData[savedKey][0];

				talkOptionPanel.SetActive(false);

				Common.Popup EditedDeletePopup =  Common.Popup.Show("削除しました", Common.PopupType.OK, 100, -5.0f);
				EditedDeletePopup.OnClickOk += () => { // lambda式
					// Parks both conversation and history rows before closing the conversation, so
					// ListTabHistory rebuilds the list and applies the new border.
					ReceiptReset(3);
					ReceiptReset(0);
					talkOptionPanel.SetActive(false);
					talkPanelWidget.SetActive(false);
					ListTabHistory();
				};
			};
			}
		}
		#endregion

		#region TalkListOption
		/// 編集画面の削除ボタンを押したとき(トーク非表示ポップアップで「非表示」ボタンを押したとき)
		/// Listに表示しないフラグをつけた相手のIDをSavedもしくはWorkingに格納する
		public void TalkListDeleteButtonOnClick()
		{
			string savedString = string.Empty;
			
			// editCount and pooledTalkEditData hold the talks selected in the edit list, keyed by
			// user id; with nothing selected, only a prompt is shown.
			if(editCount > 0)
			{
				Common.Popup EditDeletePopup =  Common.Popup.Show("削除するとお使いの端末では\nこれまでのメッセージが見られなくなり\nリスト上からも消えます。\n相手側のメッセージは削除されません。\n\n※友だちは解除されません。", Common.PopupType.OK_Cancel, 100, -5.0f);
				EditDeletePopup.OnClickOk += () => {
	
					foreach(string keyData in pooledTalkEditData.Keys)
					{
						if(savedTalkEditData.ContainsKey(keyData))
						{
	                        uint[] wia = savedTalkEditData[keyData];
							// Delete writes the selected comment id into slot 0 of an existing
							// entry; a new entry becomes [id, 0].
							wia[0] = pooledTalkEditData[keyData];
							savedTalkEditData[keyData] = wia;
						}
						else
						{
                            uint[] addWiaData = new uint[2];
							addWiaData[0] = pooledTalkEditData[keyData];
							addWiaData[1] = 0;
							savedTalkEditData.Add(keyData,addWiaData);
						}
					}
		
					// The selection pool is emptied once merged, so the next selection starts
					// fresh.
					pooledTalkEditData = new Dictionary<string, uint>();
					
					foreach(string key in savedTalkEditData.Keys)
					{
						savedString = savedString + key + ":" + savedTalkEditData[key][0] + "," + savedTalkEditData[key][1] + "/";
					}
					
					PlayerPrefs.SetString(talkEditDataPPKey,savedString);
					savedPostData.from = 0;
		        
					// Parks the edit rows and reloads the edit list from 0, so the talks just
					// deleted are now counted as hidden.
					ReceiptReset(2);
		            RequestTalkGetList(1);


					// hide and editCount are zeroed so the reloaded edit list counts from zero and
					// the button labels show 0.
					hide = 0;
					editCount = 0;
					EditButtonLabelSet();
				};
			}
			else{
				Common.Popup parameterConfirm = Common.Popup.Show("削除するトークを選んでください。", Common.PopupType.OK, 100, -5.0f);
			}
		}

		/// 編集画面の非表示ボタンを押したとき(トーク非表示ポップアップで「非表示」ボタンを押したとき)
		/// Listに表示しないフラグをつけた相手のIDをSavedもしくはWorkingに格納する
		public void TalkListHideButtonOnClick()
		{
			string savedString = string.Empty;
			
			if(editCount > 0)
			{
				Common.Popup EditDeletePopup =  Common.Popup.Show("トークリスト上から選択した友だちを\n非表示にします。\n\n※トーク内容は削除されません。\n※再度トークをすると表示されます。", Common.PopupType.OK_Cancel, 100, -5.0f);
				EditDeletePopup.OnClickOk += () => {
	
					foreach(string keyData in pooledTalkEditData.Keys)
					{
						if(savedTalkEditData.ContainsKey(keyData))
						{
	                        uint[] wia = savedTalkEditData[keyData];
							// Hide writes slot 1 instead of slot 0; a new entry becomes [0, id],
							// so the delete border stays 0 and the conversation still opens with
							// full history.
							wia[1] = pooledTalkEditData[keyData];
							savedTalkEditData[keyData] = wia;
						}
						else
						{
                            uint[] addWiaData = new uint[2];
							addWiaData[0] = 0;
							addWiaData[1] = pooledTalkEditData[keyData];
							savedTalkEditData.Add(keyData,addWiaData);
						}
					}
					
					pooledTalkEditData = new Dictionary<string, uint>();
					
					foreach(string key in savedTalkEditData.Keys)
					{
						savedString = savedString + key + ":" + savedTalkEditData[key][0] + "," + savedTalkEditData[key][1] + "/";
					}

					PlayerPrefs.SetString(talkEditDataPPKey,savedString);
					savedPostData.from = 0;
					
					ReceiptReset(2);
					RequestTalkGetList(1);


					editCount = 0;
					hide = 0;
					EditButtonLabelSet();
				};
			}
			else{
				Common.Popup parameterConfirm = Common.Popup.Show("非表示にするトークを選んでください。", Common.PopupType.OK, 100, -5.0f);
			}
		}
		#endregion

		#region FriendList
		/// 友だちリスト、最も古い順でソート
		public void FriendSortButtonAsc()
		{
			// Restarts paging from 0 and parks all friend rows before loading in the new order;
			// sortKey is left as it was.
			savedPostData.from = 0;
			savedPostData.sortDirection = "asc";
			sortButtonLabel.text = "古い順";
			ReceiptReset(1);
			RequestFriendGetList();
			// Also clears any search, since the sorted list shows all friends again.
			noSearchTips.SetActive(false);
			searchInput.value = string.Empty;
			sortPopupPanel.SetActive(false);
		}

		/// 友だちリスト、直近順でソート
		public void FriendSortButtonDesc()
		{
			savedPostData.from = 0;
			savedPostData.sortDirection = "desc";
			sortButtonLabel.text = "新しい順";
			ReceiptReset(1);
			RequestFriendGetList();
			noSearchTips.SetActive(false);
			searchInput.value = string.Empty;
			sortPopupPanel.SetActive(false);
		}

		/// 友だちリスト、ニックネーム、プロフィールのキーワードを元に検索
		public void FriendSearchSubmit(UIInput uiInput)
		{
			// An empty search goes back to the full friend list through ListTabFriend.
			if(uiInput.value == string.Empty){
				ListTabFriend();
			}
			else{
				savedPostData.keyword = uiInput.value;
				savedPostData.from = 0;
				// The search request does not read savedPostData.count, but it is the page size
				// for RequestTalkGetList and RequestTalkGet, so this 10 carries over to them.
				savedPostData.count = 10;
				friendListLoadFirstFlag = true;
				ReceiptReset(1);
				RequestFriendSearchUser();
			}

		}

		/// 友だちリスト、表示を「友だちを検索」の文字にする
		public void DeleteInputLabel(UIInput uiInput)
		{
			uiInput.value = string.Empty;
			// Empties the value and puts the "友だちを検索" (search friends) prompt back as the label
			// text.
			uiInput.label.text = "友だちを検索";
		}
		#endregion
		#region OptionButton
		/// トークの通知設定に合わせてボタンとアイコンの表示を切り替える
		public void TalkOptionNoticeSwitchTgr()
		{
			// Notice flag 0 shows "img_intalkset03" with the notice icon; any other value shows
			// "img_intalkset02" without it.
			if(savedPostData.talkData.pn_talk_comment_flag == 0)
			{
				userNoticeButton.normalSprite = "img_intalkset03";
				noticeIcon.SetActive(true);
			}
			else
			{
				userNoticeButton.normalSprite = "img_intalkset02";
				noticeIcon.SetActive(false);
			}
		}
		#endregion

		#region TalkPanelOpen
		/// リストから選んだ相手とのトークパネルを開く
		public void TalkPanelOpenButtonOnClick(Data.UserData userData)
		{
			Debug.Log("PanelOpen?");
			// Same setup as TalkPanelOpenFromProfile, but loading is shown before the request
			// because the list stays on screen underneath.
			if(!loadingFlag)
			{
				Debug.Log("PanelOpenwerqeqrwer");
				talkingFlag = true;
				talkReadEndFlag = false;
				savedPostData.commentData = new Data.CommentData();
				savedPostData.userData = userData;
				ReceiptReset(3);
				savedPostData.from = 0;
				if(savedTalkEditData.ContainsKey(userData.user_id.ToString()))
				{
					Debug.Log("PanelOpeiuoiuiouiower");
					// The delete border in slot 0 becomes border_comment_id; hidden-only talks
					// open with border 0.
					savedPostData.borderCommentId = savedTalkEditData[userData.user_id.ToString()][0];
				}
				else
				{
					Debug.Log("PanelOpendldksjfklf");
					savedPostData.borderCommentId = 0;
				}
				talkOpenFirstFlag = true;
				loadingPanel.SetActive(true);
				loadingFlag = true;
				RequestTalkGet();
			}
		}
		#endregion

		/// トーク詳細オプションパネルの「コピーする」を押したとき
		public void CopyMessageButtonOnClick()
		{
			// Copies the text of the comment currently held in savedPostData.commentData;
			// menuOpenFlag is cleared only when the popup's OK is pressed.
			UniClipboard.SetText(savedPostData.commentData.comment);
			Common.Popup copyMessagePopup = Common.Popup.Show("メッセージをコピーしました", Common.PopupType.OK, 100, -5.0f);
			copyMessagePopup.OnClickOk += () =>{ // lambda式
				menuOpenFlag = false;
				myTalkOptionPanel.SetActive(false);
				friendTalkOptionPanel.SetActive(false);
			};
		}

		#region OpenProfile
		/// メッセージやスタンプの横のアバター部分をクリックした時、プロフィールを開く
		public void AvatarOnClick()
		{
			Debug.Log("AvatarOnClick");
			// Opens the partner's profile from the stored conversation data, reparented under
			// popupPanel with unit scale at its centre.
			Profile.ProfileAvatar profile = Profile.ProfileAvatar.Show(savedPostData.talkData.user_id, 50, -4f);
			profile.transform.parent = popupPanel.transform;
			profile.transform.localScale = Vector3.one;
			profile.transform.localPosition = Vector3.zero;
		}

		/// <summary>
		/// 自分のアバター部分をクリックした時、プロフィールを開く
		/// </summary>
		public void MyAvatarOnClick()
		{
			Debug.Log("MyAvatarOnClick");
			Profile.ProfileAvatar profile = Profile.ProfileAvatar.Show(Common.StaticManager.userID, 50, -4f);
			profile.transform.parent = popupPanel.transform;
			profile.transform.localScale = Vector3.one;
			profile.transform.localPosition = Vector3.zero;
		}
		#endregion

		#region TalkPermitButtonOperation
		/// 許諾設定、トーク許可ボタンを押したとき
		public void TalkPermitOnButtonOnClick()
		{
			// The flag is set before the request, so PostTalkUserOptionUpdateExecute sends the new
			// value.
			savedPostData.allowCommentPostFlag = 1;
			PostTalkUserOptionUpdateExecute();
		}

		/// 許諾設定、トーク非許可ボタンを押したとき
		public void TalkPermitOffButtonOnClick()
		{
			savedPostData.allowCommentPostFlag = 0;
			PostTalkUserOptionUpdateExecute();
		}
		#endregion

		#region OptionButtonOperation
		/// リストパネルの歯車ボタンを押したとき
		public void OptionButtonOnClick()
		{	
			RequestTalkGetUserOption();
		}

		/// 許諾設定ボタンを押したとき
		public void ToPermitButtonOnClick()
		{
			basePanel.SetActive(false);
			permitPanel.SetActive(true);
		}

		/// 非表示トーク編集ボタンを押したとき
		public void ToEditListButtonOnClick()
		{
			// Resets the selection, the hidden count and the paging offset, so the edit list loads
			// from scratch; GetTalkGetListForEdit then switches to the edit view.
			savedPostData.from = 0;
			editCount = 0;
			hide = 0;
			pooledTalkEditData = new Dictionary<string, uint>();
			EditButtonLabelSet();
			ReceiptReset(2);
			RequestTalkGetList(1);
		}

		/// ベースパネルに戻る
		public void ToBasePanelButtonOnClick()
		{
			basePanel.SetActive(true);
			permitPanel.SetActive(false);
			editListPanel.SetActive(false);
		}

		/// パネルを閉じる
		public void CloseOptionButtonOnClick()
		{
			optionPanelWidget.SetActive(false);
			basePanel.SetActive(false);
			permitPanel.SetActive(false);
			editListPanel.SetActive(false);
		}
		#endregion

		#region PanelActiveSwitch
		/// スタンプ、オプション、メニュー等のパネルを開く
		public void PanelActiveSwitchTgr(GameObject panelObject)
		{

			// Only the closing branch clears menuOpenFlag; opening through here leaves it as it
			// was, unlike PanelActiveSwitchOn.
			if(panelObject.activeSelf)
			{
				menuOpenFlag = false;
				panelObject.SetActive(false);
			}
			else
			{
				panelObject.SetActive(true);
			}
		}

		/// スタンプ、オプション、メニュー等のパネルを開く
		public void PanelActiveSwitchOn(GameObject panelObject)
		{
			// menuOpenFlag pauses the reload countdown for as long as the panel stays open.
			menuOpenFlag = true;
			panelObject.SetActive(true);
		}

		/// スタンプ、オプション、メニュー等のパネルを閉じる
		public void PanelActiveSwitchOff(GameObject panelObject)
		{
			menuOpenFlag = false;
			panelObject.SetActive(false);
		}
        #endregion

		#region Close
		/// トーク詳細の初めの画面のバツボタンを押したとき
		public void TalkPanelCloseButton(GameObject panelObject)
		{
			// Inside the list scene, the conversation closes in place; talkingFlag false makes
			// TalkReloadTimeCount stop at its next tick. Otherwise the scene returns to the
			// previous one.
			if(TalkFlag.talkFlag == 0)
			{
				hide = 0;
				menuOpenFlag = false; //to close status
				sendCommentInput.value = string.Empty;
				sendCommentInput.label.text = string.Empty;
				talkingFlag = false;
				stampPanel.SetActive(false);
				panelObject.SetActive(false);
				talkOptionPanel.SetActive(false);
	
				searchInput.value = string.Empty;
				searchInput.label.text = "友だちを検索";
				menuOpenFlag = false;
			}
			else
			{
				TalkFlag.ReSet();
				Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.
					FadeIn (() => { //lambda式
					Common.CLifeSceneManager.LoadPrevScene();
				});
			}
		}
		#endregion

		#region ListTab
		/// 友だちタブに切り替えて友だちリストを読み込む
		public void ListTabFriend()
		{
			// The active tab gets "bt_tab01" and is disabled so it cannot be pressed again;
			// history rows are parked, and friends load from offset 0.
			selectedTabFlag = 1;
			hide = 0;
			noSearchTips.SetActive(false);
			savedPostData.from = 0;
			friendListLoadFirstFlag = true;
			friendTab.normalSprite = "bt_tab01";
			historyTab.normalSprite = "bt_tab02";
			historyTab.enabled = true;
			friendTab.enabled = false;
			talkListPanel.SetActive(false);
			talkListDragObject.SetActive(false);
			friendListPanel.SetActive(true);
			friendListDragObject.SetActive(true);
			searchFriendPanel.SetActive(true);
			noHistoryTips.SetActive(false);
			ReceiptReset(0);
			RequestFriendGetList();
		}

		/// 履歴タブに切り替えてトーク履歴リストを読み込む
		public void ListTabHistory()
		{
			// Mirror of ListTabFriend: resets search and paging, parks friend rows and loads
			// history from 0, so history rows must already be parked by the caller.
			selectedTabFlag = 0;
			noSearchTips.SetActive(false);
			searchInput.value = string.Empty;
			searchInput.label.text = "友だちを検索";
			hide = 0;
			savedPostData.from = 0;
			talkListLoadFirstFlag = true;
			friendTab.normalSprite = "bt_tab02";
			historyTab.normalSprite = "bt_tab01";
			historyTab.enabled = false;
			friendTab.enabled = true;
			talkListPanel.SetActive(true);
			talkListDragObject.SetActive(true);
			friendListPanel.SetActive(false);
			friendListDragObject.SetActive(false);
			searchFriendPanel.SetActive(false);
			noFriendTips.SetActive(false);
			ReceiptReset(1);
			RequestTalkGetList(0);
		}
		#endregion

		#region TalkCommentSet
		/// 吹き出し用に一定文字数ごとに改行を入れる
		public string GetTalkCommentWidth(string comment)
		{
			// Wraps each line every 16 characters. A 40-character line gets breaks at 16 and 33,
			// giving pieces of 16, 16 and 8; a line of exactly 16 is left alone.
			int ASCII = 16;
			string outputCom = null;
			
			//改行付き文字列を行ごとに分け、スペースと改行文字を挿入し直していく
			
			StringSplitOptions sso = StringSplitOptions.None;
			// '\r' and '\n' split separately, so a "\r\n" pair yields an empty element and comes
			// out as two line breaks.
			string[] comData = comment.Split(new char[]{'\r','\n'}, sso);
			
			//行ごとに処理
			for(int i = 0; i < comData.Length; i++)
			{
				if(comData[i].Length > ASCII)
				{
					for(int t = comData[i].Length, j = 0; j < t/ASCII; j++)
                     {
                         // The + j offsets each break by the breaks already inserted; a line of
                         // exactly 32 characters gets its second break at the end, so it ends with
                         // a line break.
                         comData[i] = comData[i].Insert(ASCII*(j+1)+j, "\n");
                     }
					
				}

				//最終行以外は文字列の末尾に改行文字を代入していく
				if(i<comData.Length-1)
					outputCom = outputCom + comData[i] + "\n";
				else
					outputCom += comData[i];
					
			}
			
			//最後に吹き出しコメント用の文字列を返却
			return outputCom;
		}

		/// トークの吹き出しの幅を調節
		public void SetTalkBaloonWidth(UILabel comment, uint selfFlag)
		{
			// Integer division picks a bucket: widths 0 to 24 leave the label alone, and 25 to 49
			// place it at ±212, rising to ±274 for 150 and over; a width of 60 gives bucket 2 and
			// ±224. selfFlag 0 uses the negative side, and y is always 37.
			switch(comment.width / 25)
			{
				case 0:
					break;

				case 1:
					if(selfFlag == 0)
					{
						comment.transform.localPosition = new Vector2(-212.0f, 37.0f);
					}
					else
					{
						comment.transform.localPosition = new Vector2(212.0f, 37.0f);
					}
					break;

				case 2:
					if(selfFlag == 0)
					{
						comment.transform.localPosition = new Vector2(-224.0f, 37.0f);
					}
					else
					{
						comment.transform.localPosition = new Vector2(224.0f, 37.0f);
					}
					break;

				case 3:
					if(selfFlag == 0)
					{
						comment.transform.localPosition = new Vector2(-238.0f, 37.0f);
					}
					else
					{
						comment.transform.localPosition = new Vector2(238.0f, 37.0f);
					}
					break;

				case 4:
					if(selfFlag == 0)
					{
						comment.transform.localPosition = new Vector2(-250.0f, 37.0f);
					}
					else
					{
						comment.transform.localPosition = new Vector2(250.0f, 37.0f);
					}
					break;

				case 5:
					if(selfFlag == 0)
					{
						comment.transform.localPosition = new Vector2(-262.0f, 37.0f);
					}
					else
					{
						comment.transform.localPosition = new Vector2(262.0f, 37.0f);
					}
					break;

				default:
					if(selfFlag == 0)
					{
						comment.transform.localPosition = new Vector2(-274.0f, 37.0f);
					}
					else
					{
						comment.transform.localPosition = new Vector2(274.0f, 37.0f);
					}
					break;
			}
		}
		#endregion

		#region EditButtonLabelSet
		/// 削除と非表示の横に変更する選択中の友だちの人数を表示する
		public void EditButtonLabelSet()
		{
			// Shows the selected count on both buttons; an editCount of 3 gives "削除(3)" and
			// "非表示(3)".
			deleteButtonLabel.text = "削除(" + editCount + ")";
			hideButtonLabel.text = "非表示(" + editCount + ")";
		}
		#endregion

		#region TalkInputOnChange
		/// 絵文字入力を消す
		public void TalkInputOnChange(UIInput input)
		{
			// menuOpenFlag also pauses the reload countdown while typing, because
			// TalkReloadTimeCount counts only while it is false.
			menuOpenFlag = true; //隠れないように。。。

			string temporaryString = string.Empty;
			
			char[] moji = input.value.ToCharArray();
			
			for(int i = 0; i<input.value.Length; i ++)
			{
				//絵文字(サロゲート)は除外
				if(!System.Char.IsSurrogate(moji[i]))
				{
					// Drops every UTF-16 surrogate char, which removes characters outside the
					// Basic Multilingual Plane, such as many emoji, and keeps everything else.
					temporaryString = temporaryString + moji[i];
				}
				
			}
			
			// The result goes to sendCommentInput whichever input was passed in.
			sendCommentInput.value = temporaryString;
		}
		#endregion

		#region ReloadTimeCount
		/// 通知が来たら起動
		public IEnumerator TalkReloadByPush()
		{
			// Waits for any request in flight, then reloads from 0 without parking rows;
			// GetTalkGet overwrites rows from index 0.
			while(requestingFlag) //GetTalkGet待ちの間はwait
			{
				yield return null;
			}
			
			savedPostData.commentData = new Data.CommentData();
			savedPostData.from = 0;
			takeOutCount.talkComment = 0;
			takeOutCount.talkDate = 0;
			RequestTalkGet();
		}

		/// タイマー再生成
		public IEnumerator TalkReloadTimeCount()
		{
			// Marks a countdown as running so GetTalkGet does not start a second one.
			timeCountInOperation = true;
			
			reloadTimeCountFrom = 0;
			// Counts one step per second while the conversation is open and no menu is open; with
			// an interval of 30 and a menu open for 10 seconds, the reload comes after about 40
			// seconds. An interval of 0 reloads right away.
			while(reloadTimeCountFrom < reloadTimeCountTo)
			{
				yield return new WaitForSeconds(1.0f);
				
				if(!talkingFlag)
				{
					Debug.Log("<color=red>NoTalk</color>");
					// Closing the conversation ends the countdown without reloading.
					timeCountInOperation = false;
					yield break;
				}
				else
				{
					if(!menuOpenFlag)
					{
						reloadTimeCountFrom ++;
					}
				}
			}
			
			// Cleared before the reload, so the GetTalkGet that answers it starts a fresh
			// countdown.
			timeCountInOperation = false;
			
			if(talkingFlag)
			{
				while(requestingFlag) //GetTalkGet待ちの間はwait
				{
					yield return null;
				}
				
				savedPostData.commentData = new Data.CommentData();
				savedPostData.from = 0;
				takeOutCount.talkComment = 0;
				takeOutCount.talkDate = 0;
				RequestTalkGet();
			}
		}
		#endregion
		
		#region DownloadSprite
		/// 友だちリストのアバターアイコンの画像を差し替える処理
		public IEnumerator TalkFriendSpriteDownLoad(TalkFriendContainer tFC)
		{
			// Clears the sprite first, so a reused row does not show the previous user's avatar
			// while the new one downloads.
			tFC.cScript.avatarUISprite.sprite2D = null;
            yield return new WaitForEndOfFrame();
			using(WWW request = new WWW(Common.StaticManager.GetAvatarImageURL(tFC.cScript.userData.right_image_filename, 1)))
			{
				yield return request;
				// The texture must be at least as tall as avatarRectR; otherwise the size is
				// logged and the row stays without an avatar.
				if(request.texture.height >= avatarRectR.height)
				{
					// Crops avatarRectR from the texture with a bottom-left pivot and sizes the
					// sprite to avatarWidth by avatarHeight, 100 by 100 by default.
					tFC.cScript.avatarUISprite.sprite2D = Sprite.Create(request.texture, avatarRectR, Vector2.zero);
					tFC.cScript.avatarUISprite.width = avatarWidth;
	                tFC.cScript.avatarUISprite.height = avatarHeight;
				}
				else
				{
					Debug.Log("<color=red>SpriteSizeError</color>,GetTextureHeight:" + request.texture.height + ", NeededHeight:" + avatarRectR);
				}
			}
		}

		/// トーク履歴リストのアバターアイコンの画像を差し替える処理
		public IEnumerator TalkHistorySpriteDownLoad(TalkHistoryContainer tHC)
		{
			tHC.cScript.avatarUISprite.sprite2D = null;
            yield return new WaitForEndOfFrame();
            // Same steps as the friend version, but the image file name comes from the talk's
            // user_data.
            using(WWW request = new WWW(Common.StaticManager.GetAvatarImageURL(tHC.cScript.talkData.user_data.right_image_filename, 1)))
            {
	            yield return request;
	            if(request.texture.height >= avatarRectR.height)
	            {
	                tHC.cScript.avatarUISprite.sprite2D = Sprite.Create(request.texture, avatarRectR, Vector2.zero);
	                tHC.cScript.avatarUISprite.width = avatarWidth;
	                tHC.cScript.avatarUISprite.height = avatarHeight;
	            }
	            else
	            {
	                Debug.Log("<color=red>SpriteSizeError</color>,GetTextureHeight:" + request.texture.height + ", NeededHeight:" + avatarRectR);
	            }
            }
		}
		#endregion
	}
}
