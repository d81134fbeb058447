/*
 * Shows the saved memo history in a scroll view, fetched in pages of reqCount entries through
 * Diet_MemoDataRequest. Create loads the prefab, and InitInternal wires the back button and scroll
 * events, then requests the page at offset 0. Each scroll event moves reqFrom by one or three
 * pages depending on the previous direction (downFlag), and isLoading drops further scrolls until
 * the page arrives. RequestDietHistoryDone builds one list item per entry and marks where a date
 * is shown. Deleting an entry clears the data and items and reloads from offset 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Diet
{
	public class View_Diet_Memo : ViewBase
	{
		
		//生成
		public static View_Diet_Memo Create (System.Action didClose = null)
		{	
			
			// The prefab is created without a parent, so the caller must place it; didClose runs
			// after the OnClose event when Back is tapped.
			GameObject obj = GameObjectEx.LoadAndCreateObject ("Prefabs/Diet/View_Diet_Memo", null);
			View_Diet_Memo view = GameObjectEx.GetOrAddComponent<View_Diet_Memo> (obj);	
			view.InitInternal (didClose);

			return view;
		}
		
		//閉じた時に呼ぶイベント
		public event System.Action OnClose = 
			() => {
		};
		//通信リクエスト用
		private View_PanelModal modal;
		//利用するscripts変数
		private Diet_MemoDataRequest dataRequest;
		private ScrollListItem.ScrollView_ListItemController scrollView;
		private UIWidget objectContainer;
		private bool isLoading;
		private uint reqFrom;
		private bool downFlag;
		private bool fromZero;
		private bool rePosFlag;
		/// <summary>
		/// Page size for every request; reqFrom is the offset of the page being requested.
		/// </summary>
		private uint reqCount = 10;

		private System.Action m_didClose;
		
		private void InitInternal (System.Action didClose)
		{
			m_didClose = didClose;
			// fromZero starts true, so ScrollUp is blocked until a response computes it; downFlag
			// starts true, so the first downward scroll adds one page.
			fromZero = true;
			downFlag = true;		
			
			//DataRequestクラスを初期化
			dataRequest = GetComponent<Diet_MemoDataRequest> ();
			dataRequest.Init ();
			
			//ローディングのモーダル表示
			
			//モーダル
			modal = View_PanelModal.Create ();
			modal.IsEnable = true;
			modal.GetComponent<UIPanel> ().depth = 60;
			
			//Back時に呼ばれる
			EventDelegate.Add (GetScript<UIButton> ("BackButton").onClick, OnClickBack);
			
			//スクロールビュー（2種）初期化
			
			//オブジェクトコンテナを取得
			objectContainer = GetScript<UIWidget> ("ObjectContainer");
			
			//ScrollViewを取得
			scrollView = GetScript<ScrollListItem.ScrollView_ListItemController> ("ScrollView_Diet_Memo");
			
			//ScrollView初期化
			scrollView.Init ();
			
			//スクロールビューのイベントを登録
			scrollView.OnScrollUp += () => {
				ScrollUp ();
			};
			scrollView.OnScrollDown += () => {
				ScrollDown ();	
			};
			
			//通信処理をしにいく
			dataRequest.GetMemoList (reqFrom, reqCount, RequestDietHistoryDone);
		}
		
		/* ここからスクロールビュー用 */
		/**********************************************/
		
		//スクロールアップの処理
		private void ScrollUp ()
		{
			
			//ローディング中でないなら
			if (!isLoading) {
				
				//戻るものがあり、かつまだ頭でないなら
				if ((reqFrom != 0) && (!fromZero)) {
					//ローディング開始
					isLoading = true;
					
					//プラス移動で2回戻すので、マイナス3にしてから実行
					if (downFlag) {
						// After a downward scroll the offset goes back three pages, otherwise one,
						// clamped at 0 because reqFrom is unsigned: with downFlag, 50 becomes 20
						// and 30 becomes 0; a second upward scroll takes 20 to 10.
						reqFrom = (reqFrom < (reqCount * 3)) ? 0 : reqFrom - (reqCount * 3);
					} else {
						reqFrom = (reqFrom < reqCount) ? 0 : reqFrom - reqCount;
					}
					
					//フラグ変更
					downFlag = false;		
					
					//リストを取得
					modal.IsEnable = true;
					dataRequest.GetMemoList (reqFrom, reqCount, RequestDietHistoryDone);
				} else {
					Debug.Log ("これ以上新しいメモは無い");
				}
			}
		}
		
		//スクロールダウンの処理
		private void ScrollDown ()
		{		
			
			//ローディング中でないなら
			if (!isLoading) {
				
				//ローディング開始
				isLoading = true;
				
				//少ない方の場合は3回分戻るので、プラス２しておく
				if (downFlag) {
					// After a downward scroll the offset advances one page, after an upward scroll
					// three: 20 becomes 30 when going down again, or 50 after an up.
					reqFrom += reqCount;
				} else {
					reqFrom += reqCount * 3;
				}
				
				//フラグ変更
				downFlag = true;
				
				//リストを取得
				modal.IsEnable = true;
				dataRequest.GetMemoList (reqFrom, reqCount, RequestDietHistoryDone);
			}
		}
		
		/**********************************************/
		/* ここまで　スクロールビュー用　ここまで     */
		
		//通信してきたデータを表示部品に送る処理.
		/******************************************/
		/******* ここから　受け取り完了　ここから     */
		
		//1回通信で帰ってきた分の飯データたち
		private void RequestDietHistoryDone (List<Data.DietMemoData> resList, Data.DietMemoData preData)
		{
			bool isShowDate = false;
			List<ScrollListItem.IScrollListItem> tmpList = new List<ScrollListItem.IScrollListItem> ();
			for (int i = 0; i < resList.Count; i++) {
				//日付表示の判定
				if (i == 0) {
					if (preData != null) {
						// The first entry of a page is compared with preData, the entry before
						// this page, and with none it always shows a date; later entries compare
						// with their neighbour.
						isShowDate = DateCompare (resList [i].created, preData.created);
					} else {
						isShowDate = true;
					}
				} else {
					isShowDate = DateCompare (resList [i].created, resList [i - 1].created);
				}
				
				//GameObjectのクローン
				GameObject obj = GameObjectEx.LoadAndCreateObject ("Prefabs/Diet/ListItem_Diet_Memo", objectContainer.gameObject);	
				
				//ListItem_Diet_Memoを初期化
				ListItem_Diet_Memo item = GameObjectEx.GetOrAddComponent<ListItem_Diet_Memo> (obj);	
				item.Init (resList [i], DispMode.Memo, null, DeleteExecute);
				item.IsShowDate = isShowDate;
				
				tmpList.Add (item);
			}
			
			//リストをScrollViewのListに入れる
			if (tmpList.Count>0) {
				// The second argument is true only for the page at offset 0.
				scrollView.ListItemToTable (tmpList, (reqFrom == 0));
			} else {
				// An empty page steps reqFrom back one page (40 becomes 30, and anything under 10
				// becomes 0) and anchors the view at the bottom.
				reqFrom = (reqFrom < reqCount) ? 0 : reqFrom - reqCount;
				scrollView.SetAnchorBottom ();//一番下に持って行く
				Debug.Log ("リストがありません。");	
			}
			
			//再配置が第1回目の通信なら
			if (rePosFlag) {
				// rePosFlag is set only by RefreshList, so this repositioning runs once, after a
				// reload.
				scrollView.StartCoroutine (scrollView.RepositionScrollView ());
				rePosFlag = false;
			}
			
			//差分を見て、0のほうなら検索終了
			if (downFlag) {
				//downflagは1->3->5...だから、3以下はやめておく
				fromZero = (reqFrom >= (reqCount * 3)) ? false : true;
			} else {
				//0以外は検索終了
				fromZero = (reqFrom == 0) ? true : false;
			}

			GetScript<UILabel>("NoMemoLabel").gameObject.SetActive(scrollView.listItemCount == 0);

			Debug.Log ("fromZero:" + fromZero);
			modal.IsEnable = false;
			// Cleared last, after the items, flags and modal are updated, so the next scroll event
			// sees finished state.
			isLoading = false;
		}

		//日付比較
		private bool DateCompare (uint ut, uint preUt)
		{
			//UTからデータを取り出してローカライズ
			System.DateTime tmp = new System.DateTime (1970, 1, 1, 0, 0, 0, 0).AddSeconds (ut).ToLocalTime ();
			// Both values are Unix seconds turned into local time; the result is true as soon as
			// the year, then the month, then the day of ut is smaller, so the 10th against the
			// 11th of the same month gives true and the same day gives false.
			System.DateTime preTmp = new System.DateTime (1970, 1, 1, 0, 0, 0, 0).AddSeconds (preUt).ToLocalTime ();
			
			//年
			if (tmp.Year < preTmp.Year) {
				return true;
			}
			//月
			else if (tmp.Month < preTmp.Month) {
				return true;
			}
			//日
			else if (tmp.Day < preTmp.Day) {
				return true;
			} else {
				return false;
			}
		}
		
		/******* ここまで　受け取り完了　ここまで     */
		/******************************************/


		//記録を削除
		private void DeleteExecute (Data.DietMemoData data)
		{
			// Input is locked globally during the delete; the lock is released at the start of the
			// response, whatever the result.
			LockInputManager.SharedInstance.IsLock = true;
			
			//モーダルをかける
			modal.IsEnable = true;
			
			//リクエストデータ
			Data.DietMemoDeleteExecuteSend sendData = new Data.DietMemoDeleteExecuteSend ();
			sendData.diet_memo_id = data.diet_memo_id;
			
			//通信部品
			Common.WWWClient client = new Common.WWWClient (this, Common.StaticManager.URL_DIET_MEMO_DELETE_EXECUTE);
			
			//送信データを設定
			client.AddData ("crypt", Common.WWWEncryption.EncryptWWW (sendData));
			
			//通信終了時に呼ばれる
			client.OnDone = (www) => {
				LockInputManager.SharedInstance.IsLock = false;
				
				//モーダル
				modal.IsEnable = false;
				
				//結果
				Data.DietMemoDeleteExecuteReceive ret = Common.WWWEncryption.DecryptWWW<Data.DietMemoDeleteExecuteReceive>(www.text);
				
				if (ret.result == Common.StaticManager.WWW_STATUS_SUCCESS) {
					//ポップアップ
					Common.Popup popup = Common.Popup.Show ("削除しました。", Common.PopupType.OK, 100, -5f);
					
					//ポップアップが閉じたら
					popup.OnClickOk += () => {
						//リストを削除して、再更新
						StartCoroutine (RefreshList ());
					};
					
				} else {
					//ポップアップ
					Common.Popup.Show (ret.message, Common.PopupType.OK, 100, -5f);
				}
			};
			
			//通信リクエスト
			client.Request ();
		}
		
		//戻るボタンの処理
		private void OnClickBack ()
		{
			// The modal and this view are disposed first, then OnClose (Screen_Diet re-enables its
			// buttons there), then the callback given to Create.
			modal.Dispose ();
			Dispose ();
			OnClose ();
			
			if (m_didClose != null) { m_didClose();}
		}
		
		//リストを再更新！
		private IEnumerator RefreshList ()
		{
			
			//通信などなどのモーダルをかける
			modal.IsEnable = true;
			
			//メモリに記録しているものを削除、破棄！
			dataRequest.DisposeMemoList ();
			
			//オブジェクトも削除
			StartCoroutine (scrollView.DisposeListItem ());
			
			//変数の初期化。
			//そしてfromZeroはダウンしていると立てる！！
			fromZero = true;
			// Resets the paging state to match a first open, with rePosFlag added; the modal stays
			// up until RequestDietHistoryDone.
			downFlag = true;
			
			//リポジションいるよ！一番上に持って行くフラグを
			rePosFlag = true;
			
			//reqFromの初期化！
			reqFrom = 0;
			
			//処理が重なるといけないから、0.7ｓ停止する
			yield return new WaitForSeconds (0.7f);
			
			//通信処理をしにいく
			dataRequest.GetMemoList (reqFrom, reqCount, RequestDietHistoryDone);
		}
	}
}
