/*
 * Runs a calorie-search screen. Init stores the current Unix time in PlayerPrefs, wires the input
 * and buttons, raises a modal and requests NPC data; when that NPC animation ends, the prompt text
 * is set and the screen fades in. Typed text is stripped of whitespace into m_searchString, and a
 * search posts it encrypted. ShowResult then either fills the single ListItem_Diet_Memo with the
 * hit or shows a random failure line. The item's add callback, AddExecute, posts the result's
 * history id to save it as a memo. IsEnableButton locks and unlocks the buttons around every
 * request, popup and child view.
 */
using UnityEngine;
using System.Collections;

namespace Diet
{
	public class Screen_Diet : ViewBase
	{

		//类的初始化
		void Awake ()
		{
			//listItem 的对象取得
			GetScript<ListItem_Diet_Memo>("ListItem_Diet_Memo").gameObject.SetActive (false);

			//検索結果テキスト
			m_Lines =  GetScript<UILabel>("lines");
			// The label stays empty until FadeOutAfterEndOfAnimation writes the prompt after the
			// NPC animation.
			m_Lines.text = string.Empty;
		}
		
		//等待modal
		private View_PanelModal modal = null;
		
		/// <summary>
		/// Whitespace-free copy of the input, written by DidChangeSearchInput and set to null by
		/// DidTapInputClear; DidTapSearch refuses a null or empty value with a popup instead of
		/// sending.
		/// </summary>
		private string m_searchString;
		
		//検索結果テキスト
		private UILabel m_Lines;
		
		//検索結果リスト
		private ListItem_Diet_Memo m_Listitem_Memo;
		
		//スライドポップアップ
		private Common.View_SlideScrollPop m_SlidePop;

		//ボタン等行動の制御
		public override bool IsEnableButton{
			
			// Applies the value to every UIButton on this object and its children, and reads
			// m_Listitem_Memo when a button name contains "MemoButton", so it relies on Init
			// having run.
			set {
				
				// Only the first button whose name contains "MemoButton" gets special handling;
				// later matches are set like any other button.
				bool isMemoButton = false;
				foreach (UIButton button in gameObject.GetComponentsInChildrenAndMyself<UIButton> ()) {
					
					//memoボタンが有効の時のみ一緒に制御しない
					if (!isMemoButton && button.name.Contains ("MemoButton")) {
						isMemoButton = true;

						//ListMemo有効フラグが無効の場合
						if (!m_Listitem_Memo.IsEnableMemoButton && value) {
							// When enabling while the list item reports its memo button off (after
							// a successful add), that button is skipped and keeps its current
							// state; disabling always reaches it.
							continue;
						}
					}
					
					//memo以外の全てのボタンが制御
					button.isEnabled = value;
				}
			}
		}

		//初期化
		public void Init ()
		{

			//TMP通知用
			PlayerPrefs.SetInt ("DIET_LAST_UPDATE", (int)Common.UnixAndDateTimeExtention.ToUnixTime (System.DateTime.Now));

			//イベント
			EventDelegate.Add (GetScript<UIInput>("Input").onChange, DidChangeSearchInput);
			EventDelegate.Add (GetScript<UIButton>("btn_clear").onClick, DidTapInputClear);
			EventDelegate.Add (GetScript<UIButton>("BackButton").onClick, DidTapBack);
			EventDelegate.Add (GetScript<UIButton>("HelpButton").onClick, DidTapHelp);
			EventDelegate.Add (GetScript<UIButton>("SearchButton").onClick, DidTapSearch);
			EventDelegate.Add (GetScript<UIButton>("memoButton").onClick, DidTapShowLog);
			
			//検索結果
			m_Listitem_Memo = GetScript<ListItem_Diet_Memo>("ListItem_Diet_Memo");
			
			//モーダル
			modal = View_PanelModal.Create();
			// The modal stays up from here until the NPC request finishes; both branches of its
			// OnDone turn it off.
			modal.IsEnable = true;
			modal.GetComponent<UIPanel>().depth = 60;

			//NPCのデータを纏めて取得
			GetDietInfo ();
		}

		//NPCのデータを纏めて取得
		private void GetDietInfo ()
		{
			//リクエストデータ
			Data.DietGetNpcSend sendData = new Data.DietGetNpcSend ();
			
			//通信部品
			Common.WWWClient client = new Common.WWWClient (this, Common.StaticManager.URL_DIET_GET_NPC);
			
			//送信データを設定
			client.AddData ("crypt", Common.WWWEncryption.EncryptWWW (sendData));
			
			//通信終了
			client.OnDone = (www) => {
				Data.DietGetNpcReceive ret = Common.WWWEncryption.DecryptWWW<Data.DietGetNpcReceive>(www.text);
				if(ret.result == Common.StaticManager.WWW_STATUS_SUCCESS) {

					//ダウンロードした食事NPC画像をアニメーションさせる
					GetScript<CLife2DSpriteAnimation>("MircoSprite").PlayStartNPC(ret.npc_data, FadeOutAfterEndOfAnimation);

				} else {

					//エラー表示
					Debug.LogError("RESULT:" + ret.result + ", MESSAGE:" + ret.message);
					
					//ポップアップ
					Common.Popup popup = Common.Popup.Show("エラーが発生しました。\nタイトルに戻ります。", Common.PopupType.OK, 100, -5f);
					
					//終了
					popup.OnClickOk += () => {
						//Title画面に戻る
						Common.LoadingManager.Instance.FadeIn(() => {
							Common.CLifeSceneManager.LoadScene("Title");
						});
					};
					
					// Fades the screen in so the error popup can be seen; its OK then fades out
					// and loads Title.
					Common.LoadingManager.Instance.FadeOut(null);
				}
			
				//モーダル
				modal.IsEnable = false;
			};
			
			//通信リクエスト
			client.Request ();
		}

		//食事NPC画像のアニメーション終了後に呼ばれます
		private void FadeOutAfterEndOfAnimation ()
		{
			//lines書き換え
			m_Lines.text = "今日は何を食べたかな？\n食事のカロリーを調べるよ";
			
			//フェードアウトで表示
			Common.LoadingManager.Instance.FadeOut (null);	
		}

		//リターン
		private void DidTapBack ()
		{
			//ボタン無効化
			IsEnableButton = false;
			// The list item's buttons are disabled too, so nothing on the screen reacts during the
			// scene transition.
			m_Listitem_Memo.IsEnableButton = false;
			
			//音を鳴らす
			var sound = GetScript<UIPlaySound>("BackButton");
			if (sound == null) {} else {	sound.Play ();	}
			
			//演出
			if (Common.CLifeSceneManager.RootSceneName == "Garden") 
			{
				// Only when the root scene is Garden does it record BootMode.Mirco, before the
				// fade-in loads the previous scene.
				Common.StaticManager.gardenBoot = Garden.BootMode.Mirco;
			}
			Common.LoadingManager.Instance.FadeIn (Common.CLifeSceneManager.LoadPrevScene);
		}

		//ヘルプ
		private void DidTapHelp ()
		{
			// The first tap builds the help popup and keeps it; its close callback re-enables the
			// buttons without destroying it, so later taps only reactivate the same object.
			if (m_SlidePop == null) {

				//ボタン無効化
				IsEnableButton = false;

				//音を鳴らす
				var sound = GetScript<UIPlaySound>("HelpButton");
				if (sound == null) {} else {	sound.Play ();	}

				//ヘルプへ
				m_SlidePop = Common.View_SlideScrollPop.Create ("カロリーチェッカーとは", Diet_Define.URL_HELP_LIST, () => {

					//ボタン有効化
					IsEnableButton = true;

					//生成されたオブジェクトはDisposeしない
				});
				
			} else {

				//アクティブにする
				m_SlidePop.gameObject.SetActive (true);
			}
		}
		
		//食学検索
		private void DidTapSearch ()
		{
			//検索実行ボタン等無効化
			m_Listitem_Memo.IsEnableMemoButton = true;
			// Before every search, including one rejected for empty input, the memo-add button is
			// re-armed and the previous result is hidden.
			m_Listitem_Memo.gameObject.SetActive (false);
			IsEnableButton = false;
			
			//音を鳴らす
			var sound = GetScript<UIPlaySound>("SearchButton");
			if (sound == null) {} else {	sound.Play ();	}
			
			//入力が空白の場合はエラー
			if (string.IsNullOrEmpty (m_searchString)) {
				
				//空白時のポップアップ
				Common.Popup popupx = Common.Popup.Show ("調べたい食べ物の名前を\n入力してください。", Common.PopupType.OK, 100, -5f);
				
				//終了時の処理
				popupx.OnClickOk += () => {
					
					//検索ボタン等有効化
					IsEnableButton = true;
				};
				
				//スルー
				return;
			}
			
			//モーダルをかける
			modal.IsEnable = true;
			
			//リクエストデータ
			Data.DietSearchExecuteSend sendData = new Data.DietSearchExecuteSend ();
			
			//検索ワード
			sendData.keyword = m_searchString;

			//デバッグ出力
			Debug.Log ("検索:" + sendData.keyword);
			
			//通信部品
			Common.WWWClient client = new Common.WWWClient (this, Common.StaticManager.URL_DIET_SEARCH_EXECUTE);
			
			//検索ワードを設定
			client.AddData ("crypt", Common.WWWEncryption.EncryptWWW (sendData));
			
			//検索終了時に呼ばれる
			client.OnDone = ShowResult;
			
			//通信リクエスト
			client.Request ();
		}

		//検索結果を表示
		private void ShowResult (WWW www)
		{
			//モーダル解除
			modal.IsEnable = false;
			
			//結果
			Data.DietSearchExecuteReceive ret = Common.WWWEncryption.DecryptWWW<Data.DietSearchExecuteReceive>(www.text);
			
			//通信エラーの場合
			if (ret.result != Common.StaticManager.WWW_STATUS_SUCCESS) {
				
				//ポップアップ
				Common.Popup.Show (ret.message, Common.PopupType.OK, 100, -5f);
				
				//処理終了
				IsEnableButton = true;
				// On a server error the result item stays hidden, since DidTapSearch already
				// deactivated it.
				return;
			}
			
			//検索ヒット
			if (ret.resolve_flag == Diet_Define.SEARCH_RESOLVE_SUCCESS) {
				
				Debug.Log ("検索結果あり");
				
				//テキスト
				m_Lines.text = "食事を記録するには、\n「記録に残す」を\nタップしてね";

				Data.DietMemoData data = new Data.DietMemoData();
				// The search's history_id becomes diet_memo_id, which AddExecute later sends back
				// as history_id.
				data.diet_memo_id = ret.history_id;
				data.calorie = ret.calorie;
				data.diet_name = ret.diet_name;
				data.text = ret.text;
				// Whole seconds since the Unix epoch in UTC, with the fraction dropped by the uint
				// cast, so the item can show a timestamp for the fresh result.
				data.created = (uint)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds;
				
				//Itemは有効にする
				if (m_Listitem_Memo.gameObject.activeSelf == false) {
					m_Listitem_Memo.gameObject.SetActive (true);
				}
				
				//コールバック先を指定
				m_Listitem_Memo.Init (data, DispMode.Search, AddExecute);
				

				// When coins were gained, the buttons come back only after the coin popup closes,
				// which opens one second later; otherwise they are enabled at once.
				if (ret.coin_gain_data != null)
				{
					//コイン獲得処理がある場合更新
					Common.Purchase.CurrencyBar.SharedInstance.UpdateFrom (ret.coin_gain_data, false, null);
					
					StartCoroutine(GainCoinPopup((int)ret.coin_gain_data.gain_count));
				}
				else
				{
					IsEnableButton = true;
				}
			} else {
				
				//Itemは無効にする
				if (m_Listitem_Memo.gameObject.activeSelf == true) {
					m_Listitem_Memo.gameObject.SetActive (false);
				}
				
				Debug.Log ("検索結果なし");
				
				//テキスト
				m_Lines.text = Diet_Define.TEXT_RESOLVE_FAILD [Random.Range (0, 5)];
				
				//処理終了
				IsEnableButton = true;
			}
		}

		//コインGETポップアップ
		private IEnumerator GainCoinPopup (int gainCount)
		{
			//暫く待つ
			yield return new WaitForSeconds (1.0f);
			
			//コインを獲得しました
			Common.View_GainCoinPopup popup = Common.View_GainCoinPopup.Create ("カロリーをチェックして\nコインを獲得しました。", gainCount, () => {
				IsEnableButton = true;
			});
		}
		
		//検索欄クリア
		private void DidTapInputClear ()
		{
			//検索欄・検索文字列クリア
			GetScript<UIInput>("Input").value = null;
			// Both are set to null; DidTapSearch treats null like an empty string.
			m_searchString = null;
		}
		
		//記録
		private void DidTapShowLog ()
		{
			//制御
			IsEnableButton = false;
			
			//音を鳴らす
			var sound = GetScript<UIPlaySound>("memoButton");
			if (sound == null) {} else {	sound.Play ();	}
			
			//表示
			var view = View_Diet_Memo.Create ();
			// Parents the memo view under this screen, then resets scale and position so it sits
			// at the parent's origin; the buttons stay disabled until its OnClose fires.
			view.transform.parent = this.transform;	
			view.transform.localScale = Vector3.one;
			view.transform.localPosition = Vector3.zero;	

			//閉じた時の処理
			view.OnClose += () => {
				Debug.Log ("InitEnd");
				
				//制御解除
				IsEnableButton = true;
			};
		}
		
		//検索欄入力中イベント
		private void DidChangeSearchInput ()
		{
			//検索欄から打った文字を検索用文字列に代入
			m_searchString = GetScript<UIInput>("Input").value;
			// Removes ASCII spaces, full-width spaces, newlines and tabs, so " rice ball\n"
			// becomes "riceball".
			m_searchString = m_searchString.Replace (" ", string.Empty).Replace ("　", string.Empty).Replace ("\n", string.Empty).Replace ("\t", string.Empty);
		}
		
		//検索結果のデータをメモに追加
		private void AddExecute (Data.DietMemoData data, System.Action<bool> didAdd)
		{
			
			//モーダルをかける
			modal.IsEnable = true;
			
			//リクエストデータ
			Data.DietMemoAddExecuteSend sendData = new Data.DietMemoAddExecuteSend ();
			sendData.history_id = data.diet_memo_id;

			Debug.Log ("postdata.HistoryId:" + sendData.history_id);
			
			//通信部品
			Common.WWWClient client = new Common.WWWClient (this, Common.StaticManager.URL_DIET_MEMO_ADD_EXECUTE);
			
			//送信データを設定
			client.AddData ("crypt", Common.WWWEncryption.EncryptWWW (sendData));
			
			//通信終了時に呼ばれる
			client.OnDone = (www) => {
				
				//モーダル解除
				modal.IsEnable = false;
				
				//結果
				Data.DietMemoAddExecuteReceive ret = Common.WWWEncryption.DecryptWWW<Data.DietMemoAddExecuteReceive>(www.text);
				
				if (ret.result == Common.StaticManager.WWW_STATUS_SUCCESS) {
					
					//ポップアップ
					Common.Popup.Show ("メモに追加しました。", Common.PopupType.OK, 100, -5f);

					// After a successful add the memo button is switched off, and IsEnableButton
					// leaves it off until the next search re-arms it; on failure only the message
					// is shown.
					didAdd.Invoke (false);

					//メモ追加ボタンの無効化.
					m_Listitem_Memo.IsEnableMemoButton = false;
					
				} else {
					//ポップアップ
					Common.Popup.Show (ret.message, Common.PopupType.OK, 100, -5f);
				}
			};
			
			//通信リクエスト
			client.Request ();
		}
	}
	
}
