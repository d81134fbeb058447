/*
 * Shows one note in detail: the note item, agree and comment bars, comments, a read-more bar and a
 * limit-over bar, all instantiated into one UITable inside a scroll view. Init stores the
 * callbacks, InitObject wires fixed controls once, and SetListItem builds everything from the
 * received data. Most replies to note and comment actions end in RequestNoteDetail with Refresh,
 * which destroys the built items, runs SetListItem again and updates the timeline item this view
 * came from.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Data;
using Common;
using Common.Purchase;
using Faith.GameObjectExtensions;

namespace Note
{
	public class View_Note_Detail : ViewBase
	{
        /* Delegate--------------------------------*/
		Action<BaseReceive, bool> tlReload;
		/// <summary>
		/// Timeline item this view was opened from; Init allows null, and TargetNoteCountSet then
		/// skips the count updates.
		/// </summary>
		ListItem_Note_Base targetNote;
		/// <summary>
		/// How many comments at the front of listItem_Comment are still hidden; CommentSet hides
		/// all but the last three and OnClickBarReadMore lowers it by up to ten.
		/// </summary>
		int commentEnableCount;

		/* Data------------------------------------*/
		NoteData m_data;

		/* Object----------------------------------*/
		UILabel headerLabel;
		GameObject inputForm;
		GameObject disableInput;
		ListItem_Note_Base listItem_Note;
		/// <summary>
		/// Index i matches comment i of the received array, so it must be empty before CommentSet
		/// fills it.
		/// </summary>
		List<ListItem_Note_Comment> listItem_Comment;
		UIInput commentInput;
		UIButton commentSendButton;
		Bar_Detail_Agree bar_Agree;
		Bar_Detail_Comment bar_Comment;
		Bar_Detail_ReadMore bar_ReadMore;
		UIWidget bar_LimitOver;

		UIScrollView scrollView;
		UITable table;
		
		/* Method----------------------------------*/

		/*プレハブ当て込み用(初期化はこっち) */
		//データがそろったらセット
		public void Init(NoteData noteData, CommentData[] commentList, AgreeUserData[] agreeList, Action<BaseReceive, bool> didDelete, ListItem_Note_Base tlNote = null)
		{
            tlReload = didDelete;
			targetNote = tlNote;

			// InitObject must run first: SetListItem depends on the table, scroll view and comment
			// list it sets up.
			InitObject(noteData);
			SetListItem(noteData, commentList, agreeList);
		}

		/* Object初期化（不変） */
		private void InitObject(NoteData data)
		{
			// 各種オブジェクト取得&初期化
			scrollView = GetScript<UIScrollView>("DetailScrollView");
			listItem_Comment = new List<ListItem_Note_Comment>();
			
			headerLabel = GetScript<UILabel>("HeaderLabel");
			headerLabel.text = data.user_data.name + "さんのノート";

			EventDelegate.Add(GetScript<UIButton>("BackButton").onClick, OnClickBack);
			EventDelegate.Add(GetScript<UIButton>("ExitButton").onClick, OnClickExit);

			inputForm = GetScript<UIWidget>("CommentInputForm").gameObject;
			commentInput = GetScript<UIInput>("InputFrame");
			EventDelegate.Add(commentInput.onChange, CommentInputValueOnChange);
			commentSendButton = GetScript<UIButton>("SendButton");
			EventDelegate.Add(commentSendButton.onClick, OnClickSend);

			disableInput = GetScript<UIWidget>("DisableInputForm").gameObject;

			// The two forms are exact complements: input shows only when comments are allowed and
			// the hard limit is not reached, otherwise the disabled form shows.
			inputForm.SetActive(data.comment_flag == NoteDefine.TRUE && data.hard_limit_flag == NoteDefine.FALSE);
			disableInput.SetActive(data.comment_flag == NoteDefine.FALSE || data.hard_limit_flag == NoteDefine.TRUE);

			table = GetScript<UITable>("DetailTable");
		}

		/* 受信データからセット（可変） */
		private void SetListItem(NoteData noteData, CommentData[] commentList, AgreeUserData[] agreeList)
		{
			m_data = noteData;

			// 共通のノートの作成・初期化
			listItem_Note = MakeListItemNote(noteData.note_type, noteData.user_data.self_flag);
			bar_Agree = MakeBarAgree();
			// Built by method name, so OnClickBarAgree must keep that name; its parameter is bound
			// to this agreeList, and the same delegate goes to the agree bar and the note item.
			EventDelegate eventDel = new EventDelegate(this, "OnClickBarAgree");
			eventDel.parameters[0].value = agreeList;
			bar_Agree.Init(agreeList.Length, eventDel, table);
			bar_Agree.gameObject.SetActive(agreeList.Length > 0);

			bar_Comment = MakeBarComment();
			bar_Comment.Init(commentList.Length);
			bar_Comment.gameObject.SetActive(commentList.Length > 0);
			bar_ReadMore = MakeBarReadMore();
			bar_ReadMore.Init(new EventDelegate(this, "OnClickBarReadMore"));

			listItem_Note.Init(noteData, NoteUpdateExecuteDone, NoteDeleteExecuteDone, bar_Agree, eventDel, targetNote);
			// Of the prefabs MakeListItemNote picks, only type 1 loads the Normal ones, which this
			// cast relies on.
			if(noteData.note_type == 1){
				((ListItem_Note_Normal)listItem_Note).SetDetailCountLabel(noteData, agreeList ,commentList);
			}

			// アバター画像取得
			Note_RequestHelper.SharedInstance.StartCoroutine(
				Note_RequestHelper.SharedInstance.NoteLargeAvatarTextureDownLoad(listItem_Note.SetAvatarSprite, noteData.user_data)
			);

			if(noteData.attached_image_url != string.Empty && noteData.attached_image_url != null){
				Note_RequestHelper.SharedInstance.StartCoroutine(
				Note_RequestHelper.SharedInstance.ImageSpriteDownLoad(noteData, listItem_Note.SetImageSprite)
				);
			}

			// コメントのセット
			CommentSet(noteData, commentList, noteData.note_type);

			bar_LimitOver = MakeBarLimitOver();
			bar_LimitOver.gameObject.SetActive(noteData.hard_limit_flag == NoteDefine.TRUE);

			// アバターなどがいない場合のみ
			if(noteData.note_type == 4)
			{
				// For type 4 the note item moves to the scroll view origin and the table moves
				// under it, below the description label: with label height 100 at local y -20, the
				// table sits at y -(100 + 20 + 61) = -181.
				listItem_Note.transform.parent = scrollView.transform;
				listItem_Note.transform.localPosition = Vector3.zero;

				table.transform.parent = listItem_Note.transform;
				table.transform.SetLocalPositionXY(0, - (listItem_Note.descriptionLabel.height - listItem_Note.descriptionLabel.transform.localPosition.y + 61));
			}

			Note_RequestHelper.SharedInstance.StartCoroutine(TableWait(noteData.note_type == 4));
			Note_Panel_Object.SharedInstance.modal.IsEnable = false;
			scrollView.ResetPosition();

			TargetNoteCountSet(noteData, commentList, agreeList);
		}

		/* 更新処理 */
		private void Refresh(NoteGetReceive res)
		{
			// On success everything SetListItem built is destroyed and rebuilt from the fresh
			// response; the controls from InitObject are kept.
			if(res.result == StaticManager.WWW_STATUS_SUCCESS){
				// 既存オブジェクト破棄
				Destroy(listItem_Note.gameObject);
				
				for(int i = 0; i < listItem_Comment.Count; i++){
					Destroy(listItem_Comment[i].gameObject);
				}
				listItem_Comment.Clear();
				
				Destroy(bar_Agree.gameObject);
				Destroy(bar_Comment.gameObject);
				Destroy(bar_ReadMore.gameObject);
				Destroy(bar_LimitOver.gameObject);
				
				// 返送データからUI類のレセプション
				inputForm.SetActive(res.note_data.comment_flag == NoteDefine.TRUE && res.note_data.hard_limit_flag == NoteDefine.FALSE);
				disableInput.SetActive(res.note_data.comment_flag == NoteDefine.FALSE || res.note_data.hard_limit_flag == NoteDefine.TRUE);

				SetListItem(res.note_data, res.comment_list, res.agree_user_list);

				// Unless the selected timeline is 6, the timeline item gets the new description
				// and shows its update icon when modified is later than created.
				if(Note_RequestHelper.SharedInstance.selectedTimeline != 6)
				{
					targetNote.descriptionLabel.text = res.note_data.note_description;
					targetNote.updateIconSprite.gameObject.SetActive(res.note_data.modified > res.note_data.created);
				}

				// For type 4 the timeline item's latest comment is removed, its greeting frame
				// reset, and the timeline table laid out again over two frames.
				if(res.note_data.note_type == 4)
				{
					// 既存テーブル下のコメント破棄
					if(targetNote.latestComment != null){
						Destroy(targetNote.latestComment.gameObject);
					}

					((ListItem_Note_Greeting) targetNote).GreetingNoteFrameSet(res.note_data, false);
					Note_RequestHelper.SharedInstance.StartCoroutine(TimelineTableWait());
				}
			}
			else{
				// On failure both modals are hidden and the message is shown in the popup panel at
				// local origin and unit scale.
				Note_Panel_Object.SharedInstance.detailWhiteModal.gameObject.SetActive(false);
				Note_Panel_Object.SharedInstance.modal.IsEnable = false;
				Popup popup = Popup.Show(res.message, PopupType.OK, 100, -5f);
				popup.transform.parent = Note_Panel_Object.SharedInstance.popupPanel.transform;
				popup.transform.localPosition = Vector3.zero;
				popup.transform.localScale = Vector3.one;
			}
		}

		private void TargetNoteCountSet(NoteData noteData, CommentData[] commentList, AgreeUserData[] agreeList)
		{
			if(targetNote != null){
				targetNote.commentCountLabel.text = "コメント(" + commentList.Length.ToString() +")";
				
				if(noteData.note_type == 1){
					targetNote.agreeCountLabel.text = "共感(" + agreeList.Length.ToString() +")";
				}
			}
		}


		/* コメントの作成処理 */
		private void CommentSet(NoteData data, CommentData[] list, uint noteType)
		{
			// Each comment gets a Self or Other prefab by its user's self flag, its handlers, an
			// avatar download and the table as parent.
			for(int i = 0; i < list.Length; i++){
				//コメントを作成
				listItem_Comment.Add(MakeListItemComment(noteType, list[i].user_data.self_flag));
				listItem_Comment[i].Init(data, list[i], noteType, CommentAddExecuteDone, CommentUpdateExecuteDone, CommentDeleteExecuteDone);

				// ユーザーのアバター画像取得
				Note_RequestHelper.SharedInstance.StartCoroutine(
					Note_RequestHelper.SharedInstance.NoteLargeAvatarTextureDownLoad(listItem_Comment[i].SetAvatarSprite, list[i].user_data)
				);
				
				// オブジェクトの配置
				listItem_Comment[i].transform.parent = table.transform;
			}

			// 3件を超えた時の処理
			if(list.Length > 3){
				for(int i = 0; i < list.Length - 3; i++){
					listItem_Comment[i].gameObject.SetActive(false);
				}
				commentEnableCount = list.Length - 3;
			}
			bar_ReadMore.gameObject.SetActive(list.Length > 3);
		}

		/* 幅補正関連 */
		private IEnumerator TableWait(bool greeting)
		{
			// Repositions now and again after the frame ends, so sizes settled during that frame
			// are laid out.
			table.Reposition();
			yield return new WaitForEndOfFrame();
			table.Reposition();

			// For a greeting with comments, the note frame's bottom anchors to the limit-over bar
			// at -140 or else the last comment's label at -196; the comment bar is only active
			// with at least one comment, so that index exists.
			if(greeting && bar_Comment.gameObject.activeSelf){
				var target = bar_LimitOver.gameObject.activeSelf ? bar_LimitOver.transform: listItem_Comment[listItem_Comment.Count-1].commentLabel.transform;
				float fixY = bar_LimitOver.gameObject.activeSelf ? -140 : -196;
				listItem_Note.noteFrame.bottomAnchor.Set(target, 0, fixY);
				listItem_Note.noteFrame.ResetAndUpdateAnchors();
			}

			Note_Panel_Object.SharedInstance.detailWhiteModal.gameObject.SetActive(false);
		}

		/* タイムラインはこっちの方向で */
		private IEnumerator TimelineTableWait()
		{
			Note_Panel_Object.SharedInstance.timelineTable.Reposition();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			Note_Panel_Object.SharedInstance.timelineTable.Reposition();
		}
		
		/* Method----------------------------------*/
		/* オブジェクト作成 */
		private ListItem_Note_Base MakeListItemNote(uint noteType, uint self)
		{
			string path = string.Empty;

			// Types other than 1, 3 and 4 leave path empty; each case picks the Self or Other
			// variant by the self flag.
			switch(noteType)
			{
			case 1 :
				path = (self == NoteDefine.TRUE) ? "Prefabs/Note/ListItem_Note_Normal_Self" : "Prefabs/Note/ListItem_Note_Normal_Other";
				break;
			case 3 : 
				path = (self == NoteDefine.TRUE) ? "Prefabs/Note/ListItem_Note_Birthday_Self" : "Prefabs/Note/ListItem_Note_Birthday_Other";
				break;
			case 4 :
				path = (self == NoteDefine.TRUE) ? "Prefabs/Note/ListItem_Note_Greeting_Self" : "Prefabs/Note/ListItem_Note_Greeting_Other";
				break;
			}

			GameObject obj = Instantiate(Resources.Load(path), this.table.transform) as GameObject;
			obj.transform.localPosition = Vector3.zero;
			return obj.GetOrAddComponent<ListItem_Note_Base>();
		}

		/* オブジェクト作成 */
		private ListItem_Note_Comment MakeListItemComment(uint noteType, uint self)
		{
			string path = (self == NoteDefine.TRUE) ? "Prefabs/Note/ListItem_Note_Comment_Self" : "Prefabs/Note/ListItem_Note_Comment_Other";
			GameObject obj = Instantiate(Resources.Load(path), this.table.transform) as GameObject;
			obj.transform.localPosition = Vector3.zero;
			return obj.GetOrAddComponent<ListItem_Note_Comment>();
		}

		private Bar_Detail_Agree MakeBarAgree()
		{
			string path = "Prefabs/Note/Bar_Detail_Agree";
			GameObject obj = Instantiate(Resources.Load(path), this.table.transform) as GameObject;
			obj.transform.localPosition = Vector3.zero;
			return obj.GetOrAddComponent<Bar_Detail_Agree>();
		}
		private Bar_Detail_Comment MakeBarComment()
		{
			string path = "Prefabs/Note/Bar_Detail_Comment";
			GameObject obj = Instantiate(Resources.Load(path), this.table.transform) as GameObject;
			obj.transform.localPosition = Vector3.zero;
			return obj.GetOrAddComponent<Bar_Detail_Comment>();


		}
		private Bar_Detail_ReadMore MakeBarReadMore()
		{
			string path = "Prefabs/Note/Bar_Detail_ReadMore";
			GameObject obj = Instantiate(Resources.Load(path), this.table.transform) as GameObject;
			obj.transform.localPosition = Vector3.zero;
			return obj.GetOrAddComponent<Bar_Detail_ReadMore>();
		}
		private UIWidget MakeBarLimitOver()
		{
			string path = "Prefabs/Note/Bar_Detail_LimitOver";
			GameObject obj = Instantiate(Resources.Load(path), this.table.transform) as GameObject;
			obj.transform.localPosition = Vector3.zero;
			// GetComponent rather than GetOrAddComponent, so the prefab must already carry a
			// UIWidget.
			return obj.GetComponent<UIWidget>();
		}

		/* コメント更新 実行完了の通信 */
		private void CommentUpdateExecuteDone(BaseReceive res, bool delete)
		{
			// Comment update and delete both show a result popup and refetch only after OK;
			// failures just show the message.
			if(res.result == StaticManager.WWW_STATUS_SUCCESS){
				UpLoadPopup(delete);
			}
			else{
				Note_Panel_Object.SharedInstance.PopupMessage(res.message);
			}
		}

		/* コメント削除 実行完了の通信 */
		private void CommentDeleteExecuteDone(BaseReceive res, bool delete)
		{
			if(res.result == StaticManager.WWW_STATUS_SUCCESS){
				UpLoadPopup(delete);
			}
			else{
				Note_Panel_Object.SharedInstance.PopupMessage(res.message);
			}
		}
		
		/* Note更新 実行完了の通信 */
		private void NoteUpdateExecuteDone(BaseReceive res, bool delete)
		{
			if(res.result == StaticManager.WWW_STATUS_SUCCESS){
				Note_RequestHelper.SharedInstance.RequestNoteDetail(m_data, Refresh);
			}
			else{
				Note_Panel_Object.SharedInstance.PopupMessage(res.message);
			}
		}

		/* Note削除 実行完了の通信 */
		private void NoteDeleteExecuteDone(BaseReceive res, bool delete)
		{
			if(res.result == StaticManager.WWW_STATUS_SUCCESS){
				// After deleting the note, the caller's callback runs, the modal is released and
				// the whole detail view is destroyed, so no refetch happens.
				tlReload(res, delete);
				Note_Panel_Object.SharedInstance.modal.IsEnable = false;
				Destroy(gameObject);
			}
			else{
				Note_Panel_Object.SharedInstance.PopupMessage(res.message);
			}
		}

		private void CommentAddExecuteDone(BaseReceive res)
		{
			if(res.result == StaticManager.WWW_STATUS_SUCCESS){
				// Runs once the user closes the result popup: clears the input, shows the white
				// modal until the rebuilt layout hides it, and refetches.
				Action act = () => 
				{
					commentInput.value = string.Empty;
					Note_Panel_Object.SharedInstance.detailWhiteModal.gameObject.SetActive(true);
					Note_RequestHelper.SharedInstance.RequestNoteDetail(m_data, Refresh);
				};
				RewardItemData[] rewardList = ((NoteCommentAddExecuteReceive)res).reward_item_list;
				// With a reward list, the gem popup shows only its first entry's description and
				// count and carries act; without one, a plain popup runs act on OK.
				if(rewardList != null)
				{
					View_GainGemPopup.Create(rewardList[0].description + NoteDefine.TEXT_CAUTION_GAIN_GEM_COMMENT, (int)rewardList[0].count, 100, act);
				}
				else
				{
					Popup popup = Popup.Show("コメントを投稿しました。", PopupType.OK, 100, -5f);
					popup.OnClickOk += act;
				}
			}
			else{
				Note_Panel_Object.SharedInstance.PopupMessage(res.message);
			}
		}

		protected void UpLoadPopup(bool delete)
		{
			Popup popup = Popup.Show(delete ? "削除しました。" : "更新しました。", PopupType.OK, 100, -5f);
			popup.OnClickOk += () => {
				Note_RequestHelper.SharedInstance.RequestNoteDetail(m_data, Refresh);
			};

		}

		#region ボタンコールバック
		/* 押したらAgreeListに行く */
		private void OnClickBarAgree(AgreeUserData[] list)
		{
			// The popup only appears when no one has agreed and the note item's agreeFlag is
			// false; otherwise the agree view opens.
			if(list.Length == 0 && !listItem_Note.agreeFlag)
			{
				Popup.Show("共感がありません。", PopupType.OK, 100, -5f);
			}
			else
			{
				AgreeUserData myData = new AgreeUserData();
				bool addInMyAgree = false, throughFlag = false;
				// 自分の存在の確認
				for(int i = 0; i < list.Length; i++)
				{
					if(list[i].user_id == StaticManager.userID)
					{
						addInMyAgree = true;
						break;
					}
				}

				// 自分のデータを作る
				if(listItem_Note.agreeFlag)
				{
					if(addInMyAgree){ myData = null; }
					else
					{
						myData.user_data = Note_RequestHelper.SharedInstance.myUserData;
						myData.created = TimeStamp.UnixTimeStamp();
						myData.user_id = Note_RequestHelper.SharedInstance.myUserData.user_id;
					}
				}
				else 
				{
					myData = null;
					if(addInMyAgree){ throughFlag = true; }
				}

				// アクティブに
				string path = "Prefabs/Note/View_Note_Agree";
				GameObject obj = Instantiate(Resources.Load(path), Note_Panel_Object.SharedInstance.topPanel.transform) as GameObject;
				obj.GetOrAddComponent<View_Note_Agree>().Init(list, myData, throughFlag);
			}
		}

		/* 押したら10件分のコメントを表示 */
		private void OnClickBarReadMore()
		{
			// Reveals up to ten hidden comments, nearest the visible ones first: with 12 hidden,
			// items 11 to 2 appear and 2 remain; a second press shows 1 and 0 and hides the bar.
			int index = commentEnableCount - 10 < 0 ? 0 : commentEnableCount - 10;
			for(int i = commentEnableCount - 1; i >= index; i--)
			{
				listItem_Comment[i].gameObject.SetActive(true);
			}
			commentEnableCount = index;
			bar_ReadMore.gameObject.SetActive(commentEnableCount > 0);
			Note_RequestHelper.SharedInstance.StartCoroutine( TableWait(false) );
		}

		private void OnClickBack(){
			Destroy(gameObject);
		}
		
		private void OnClickExit(){
            Note_RequestHelper.SharedInstance.StopAllCoroutines();
			SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() => { CLifeSceneManager.LoadTopScene(); });
		}
		
		private void OnClickSend(){
			if(IsCommentCollect(commentInput.value))
			{
				CommentPostData data = new CommentPostData();
				data.note_type = m_data.note_type;
				data.note_id = m_data.note_id;
				data.parent_comment_id = 0;
				data.comment = commentInput.value;
				
				// The modal stays on until the completion handler answers; the post is built from
				// m_data with parent_comment_id 0.
				Note_Panel_Object.SharedInstance.modal.IsEnable = true;
				Note_RequestHelper.SharedInstance.CommentAddExecute(data, CommentAddExecuteDone, null);
			}
			else
			{
				Note_Panel_Object.SharedInstance.PopupMessage("コメントは10行以内で投稿してください。");
			}
		}
		#endregion

		#region コメントのチェック
		private void CommentInputValueOnChange()
		{
			// 絵文字入力対策
			commentInput.value = CheckSurrogate(commentInput.value);
		}

		/// <summary>
		/// Counts newline characters by length difference: "a\nb\nc" gives 2, so fewer than 10
		/// allows ten lines.
		/// </summary>
		private int CountLine(string s){
			return s.Length - s.Replace("\n", string.Empty).Length;
		}

		/* サロゲートペア対策 */
		private string CheckSurrogate(string text)
		{
			// Char.IsSurrogate is true for both halves of a pair, so every character outside the
			// Basic Multilingual Plane is dropped whole.
			string snipcode=string.Empty;
			foreach (char oneChar in text)
			{
				// サロゲートペア文字かどうかをチェックを行う
				if (!Char.IsSurrogate(oneChar))
				{
					snipcode+=oneChar;
				}
			}
			return snipcode;
		}

		/* コメントの規定チェック */
		private bool IsCommentCollect(string text)
		{
			// Valid only when non-empty, at most 160 characters long and holding fewer than 10
			// newlines.
			if(CountLine(text) < 10 && text.Length > 0 && text.Length <= 160)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		#endregion
	}
}
