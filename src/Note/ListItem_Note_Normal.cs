/*
 * Builds and drives one ordinary note card in three modes: a timeline list entry, the note detail
 * page and a post preview. Each Init overload first runs a base-class layout setup. The list and
 * detail modes then share WriteNormalNote, which fills the labels, shows whichever attachment view
 * the note carries and binds button handlers by method name. The agree button locks input and
 * sends an add or cancel request, and the matching completion callback updates the count and icon.
 * In detail mode that callback also pushes the change to the detail agree bar and to the timeline
 * card the detail was opened from. agreeCount, readAllFlag and the inherited agreeFlag hold the
 * state these callbacks and the read-all toggle keep in step with the labels.
 */
using Common;
using Data;
using Omikuji;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Note
{
    /// <summary>
    /// ノートのリストアイテムクラス(普通のノート)
    /// </summary>
    public class ListItem_Note_Normal : ListItem_Note_Base
    {
        /// <summary>
        /// Timeline card this detail card was opened from. Only the detail Init sets it, and it may
        /// be null, in which case the detail agree callbacks skip mirroring the change.
        /// </summary>
        ListItem_Note_Base target_Note;
        /// <summary> 詳細ページの共感数表示 </summary>
        Bar_Detail_Agree target_barAgree;

        /// <summary>
        /// Attachment views found by child name, either in the preview Init or lazily in
        /// WriteNormalNote. Each is shown only when the note carries the matching data.
        /// </summary>
        View_Omikuji_Result omikujiResult;
        Diet.ListItem_Diet_Memo dietMemoResult;
        StepCount.ListItem_StepCount_History stepCountResult;

        /// <summary>
        /// Local copy of the agree total. AgreeLabelReset steps it by one so the label changes
        /// without a fresh fetch, and SetDetailCountLabel replaces it with the fetched list length.
        /// </summary>
        int agreeCount = 0;
        /// <summary> コメント数 </summary>
        int commentCount = 0;
        /// <summary> 読み全て[u]フラグ </summary>
        bool readAllFlag = false;
        /// <summary> 編集ボタンオブジェクト </summary>
        UIButton editButton = null;


        /// <summary>
        /// Height the list uses for this card: frame height plus the avatar's local y plus half the
        /// avatar widget height, with each part truncated to int. Example: frame 400, avatar y 20.6
        /// and widget height 100 give 400 + 20 + 50 = 470.
        /// </summary>
        public override int ListItemHeight { get { return noteFrame.height + (int)avatarButton.transform.localPosition.y + (int)avatarButton.GetComponent<UIWidget>().height / 2; } }


        /// <summary> ノートテンプレート初期化：ノートリスト用のセットアップ </summary>
        public override void Init(NoteData data, bool newBirthdayFlag, System.Action<BaseReceive, bool> didUpdate)
        {
            // Must be assigned before WriteNormalNote, which binds tlReload into the edit button
            // handler.
            tlReload = didUpdate;

            InitNormalNote();
            WriteNormalNote(data,didUpdate);

            // EventDelegate resolves OnClickAvatar by its name and fills parameters in declaration
            // order, so renaming the method or reordering its parameters breaks the binding.
            EventDelegate eventDelegate = new EventDelegate(this, "OnClickAvatar");
            eventDelegate.parameters[0].value = data.user_id;
            avatarButton.onClick.Add(eventDelegate);

            // Each Init appends handlers instead of replacing them, so a card should be
            // initialised only once or every click fires repeatedly.
            EventDelegate.Add(readAllButton.onClick, OnClickReadAll);

            //通報ボタン
            if (data.user_data.self_flag == NoteDefine.FALSE)
            {
                EventDelegate eventReport = new EventDelegate(this, "OnClickReportNote");
                eventReport.parameters[0].value = data;
                menuButton.onClick.Add(eventReport);
            }
        }

        /// <summary> ノートテンプレート初期化：ノート詳細用のセットアップ </summary>
        public override void Init(NoteData data, System.Action<BaseReceive, bool> didUpdate, System.Action<BaseReceive, bool> didDelete, Bar_Detail_Agree bar_agree, EventDelegate detailAgreeSelf, ListItem_Note_Base tlNote = null)
        {
            // In detail mode the reload slot holds the delete callback, so the edit handler bound
            // later receives didDelete as its third argument.
            tlReload = didDelete;
            target_Note = tlNote;
            target_barAgree = bar_agree;

            InitNormalDetail();
            // detailAgreeSelf is bound to the agree button only for the user's own note. For other
            // users' notes the card binds its own OnClickAgree with detailFlag set to true.
            WriteNormalNote(data, didUpdate, detailAgreeSelf, true);

            EventDelegate eventDelegate = new EventDelegate(this, "OnClickAvatar");
            eventDelegate.parameters[0].value = data.user_id;
            avatarButton.onClick.Add(eventDelegate);

            //通報ボタン
            if (data.user_data.self_flag == NoteDefine.FALSE)
            {
                EventDelegate eventReport = new EventDelegate(this, "OnClickReportNote");
                eventReport.parameters[0].value = data;
                menuButton.onClick.Add(eventReport);
            }
        }

        /// <summary> ノートテンプレート初期化：投稿プレビュー用のセットアップ </summary>
        public override void Init(NotePostData post, Sprite image = null)
        {
            InitNormalPreview();

            // The preview uses the current user's avatar already held by the request helper
            // instead of downloading one.
            SetAvatarSprite(Note_RequestHelper.SharedInstance.myAvatarSpriteR);
            imageSprite.gameObject.SetActive(image != null);
            imageSprite.sprite2D = image;
            // The description sits lower when an image is shown, and the switch below may move it
            // to the image offset again for an attachment.
            descriptionLabel.transform.localPosition = (image != null ? Vector3.down * NoteDefine.NOTE_DESCRIPTION_START_IMAGE : Vector3.down * NoteDefine.NOTE_DESCRIPTION_START_NORMAL);

            omikujiResult = GetScript<View_Omikuji_Result>("View_Omikuji_Result");
            dietMemoResult = GetScript<Diet.ListItem_Diet_Memo>("ListItem_Diet_Memo");
            stepCountResult = GetScript<StepCount.ListItem_StepCount_History>("View_StepCount_Note");
            // The preview's attachment comes from the scene parameter's boot type, not from post.
            // Each case casts the parameter to the type matching its boot type, shows the view
            // only when data exists, and moves the description to the image offset either way.
            switch (ToNoteSceneParam.data.BootType)
            {
                case NoteBootType.Omikuji:
                    omikujiResult.gameObject.SetActive((ToNoteSceneParam.data as NoteParamOmikuji).Data!=null);
                    descriptionLabel.transform.localPosition = Vector3.down * NoteDefine.NOTE_DESCRIPTION_START_IMAGE;
                    omikujiResult.Init((ToNoteSceneParam.data as NoteParamOmikuji).Data);
                    break;
                case NoteBootType.Diet:
                    dietMemoResult.gameObject.SetActive((ToNoteSceneParam.data as NoteParamDiet).Data != null);
                    descriptionLabel.transform.localPosition = Vector3.down * NoteDefine.NOTE_DESCRIPTION_START_IMAGE;
                    dietMemoResult.Init((ToNoteSceneParam.data as NoteParamDiet).Data, Diet.DispMode.Note);
                    break;
                case NoteBootType.StepCount:
                    stepCountResult.gameObject.SetActive((ToNoteSceneParam.data as NoteParamStepCount).IsExist());
                    descriptionLabel.transform.localPosition = Vector3.down * NoteDefine.NOTE_DESCRIPTION_START_IMAGE;
                    stepCountResult.Init((ToNoteSceneParam.data as NoteParamStepCount).Data);
                    break;
            }

            nameLabel.text = Note_RequestHelper.SharedInstance.myUserData.name;

            // In preview the category and access labels are always filled, whereas WriteNormalNote
            // blanks the access label on other users' notes.
            categoryLabel.text = Note_RequestHelper.SharedInstance.SetCategoryText(post.category_id);
            accessTypeLabel.text = Note_RequestHelper.SharedInstance.SetAccessTypeText(post.access_type);

            descriptionLabel.text = post.note_description;
        }


        /// <summary> 投稿テンプレート通常投稿書き込みメソッド） </summary>
        private void WriteNormalNote(NoteData data, System.Action<BaseReceive, bool> didUpdate, EventDelegate detailAgreeSelf = null, bool detailFlag = false)
        {
            // The lookups are repeated here because the list and detail Init overloads do not
            // fetch these views; only the preview Init does.
            if (omikujiResult == null) { omikujiResult = GetScript<View_Omikuji_Result>("View_Omikuji_Result"); }
            if (dietMemoResult == null) { dietMemoResult = GetScript<Diet.ListItem_Diet_Memo>("ListItem_Diet_Memo"); }
            if (stepCountResult == null) { stepCountResult = GetScript<StepCount.ListItem_StepCount_History>("View_StepCount_Note"); }

            //通報の表示
            menuButton.gameObject.SetActive(data.user_data.self_flag == NoteDefine.FALSE);
            //　全体公開範囲の表示
            accessTypeLabel.gameObject.SetActive(data.user_data.self_flag == NoteDefine.TRUE);

            categoryLabel.text = Note_RequestHelper.SharedInstance.SetCategoryText(data.category_id);
            accessTypeLabel.text = (data.user_data.self_flag == NoteDefine.TRUE) ? Note_RequestHelper.SharedInstance.SetAccessTypeText(data.access_type) : string.Empty;

            WriteCommon(data);


            // An empty attached_image_url means no image. Any other value shows the image sprite
            // and pushes the description down.
            imageSprite.gameObject.SetActive(data.attached_image_url != string.Empty);
            descriptionLabel.transform.localPosition = (data.attached_image_url != string.Empty ? Vector3.down * NoteDefine.NOTE_DESCRIPTION_START_IMAGE : Vector3.down * NoteDefine.NOTE_DESCRIPTION_START_NORMAL);

            // Each attachment check runs after the image check, so any attachment forces the image
            // offset even when there is no image. If several are present, all their views are
            // shown and each only repeats the same offset.
            omikujiResult.gameObject.SetActive(data.omikuji_data != null);
            if (data.omikuji_data != null)
            {
                descriptionLabel.transform.localPosition = Vector3.down * NoteDefine.NOTE_DESCRIPTION_START_IMAGE;
                omikujiResult.Init(data.omikuji_data);
            }

            dietMemoResult.gameObject.SetActive(data.diet_memo_data != null);
            if (data.diet_memo_data != null)
            {
                descriptionLabel.transform.localPosition = Vector3.down * NoteDefine.NOTE_DESCRIPTION_START_IMAGE;
                dietMemoResult.Init(data.diet_memo_data, Diet.DispMode.Note);
            }

            stepCountResult.gameObject.SetActive(data.pedometer_daily_data != null);
            if (data.pedometer_daily_data != null)
            {
                descriptionLabel.transform.localPosition = Vector3.down * NoteDefine.NOTE_DESCRIPTION_START_IMAGE;
                // The server pedometer record is converted to the step-count view's own type: the
                // date is parsed from date_id and both counts are narrowed to int.
                stepCountResult.Init(new Valralix.StepCount.DateAndStepCount()
                {
                    date = data.pedometer_daily_data.date_id.StrIdToDateTime(),
                    step = (int)data.pedometer_daily_data.step_count,
                    coin = (int)data.pedometer_daily_data.coin_count
                }, true);
            }

            //共感・コメント
            agreeCount = (int)data.agree_count;
            agreeCountLabel.text = "共感(" + agreeCount + ")";
            // new_agree_count is compared with 0, so any non-zero value shows the new-agree icon.
            agreeNewIconSprite.gameObject.SetActive(data.new_agree_count != NoteDefine.FALSE);
            agreeButton.normalSprite = data.agree_flag == NoteDefine.TRUE ? NoteDefine.SPRITE_NAME_AGREE_ON : NoteDefine.SPRITE_NAME_AGREE_OFF;

            // The inherited agree flag must match the server state, because OnClickAgree reads it
            // to choose between add and cancel.
            SetAgreeFlag(data.agree_flag == NoteDefine.TRUE);

            // Measures descriptionLabel's current height, so it has to run after the description
            // text is in place.
            ReadAllButtonSet(detailFlag);

            // This comment delegate is reused below as the agree handler for the user's own note
            // in list mode.
            EventDelegate eventDelegate = new EventDelegate(this, "OnClickComment");
            eventDelegate.parameters[0].value = data;
            commentButton.onClick.Add(eventDelegate);

            if (data.user_data.self_flag == NoteDefine.TRUE)
            {
                //編集、共感、SNS(自分の時のみ)
                editButton = GetScript<UIButton>("EditIcon");
                // The edit handler receives the note, the update callback and the reload slot, in
                // that parameter order.
                EventDelegate editEventDelegate = new EventDelegate(this, "OnClickEditNote");
                editEventDelegate.parameters[0].value = data;
                editEventDelegate.parameters[1].value = didUpdate;
                editEventDelegate.parameters[2].value = tlReload;
                editButton.onClick.Add(editEventDelegate);

                // On the user's own note, the agree button runs the caller's detailAgreeSelf in
                // detail mode. In list mode it runs the comment delegate, which opens the detail
                // page.
                agreeButton.onClick.Add(detailFlag ? detailAgreeSelf : eventDelegate);

                // The SNS button is shown only when there is something to capture: an image or one
                // of the three attachments. Its handler is bound even when the button is hidden.
                GetScript<UIButton>("SNS").gameObject.SetActive((data.attached_image_url != string.Empty || data.omikuji_data != null || data.diet_memo_data != null || data.pedometer_daily_data != null));
                EventDelegate snsEventDelegate = new EventDelegate(this, "OnClickShareSNS");
                snsEventDelegate.parameters[0].value = data;
                EventDelegate.Add(GetScript<UIButton>("SNS").onClick, snsEventDelegate);
            }
            else
            {
                //共感(他者の時のみ)
                EventDelegate detailAgreeDelegate = new EventDelegate(this, "OnClickAgree");
                detailAgreeDelegate.parameters[0].value = data;
                detailAgreeDelegate.parameters[1].value = detailFlag;
                agreeButton.onClick.Add(detailAgreeDelegate);
            }


            if (detailFlag)
            {
                // The detail page already lists the comments, so its comment button is switched
                // off.
                commentButton.enabled = false;
            }
        }

        /// <summary> 詳細ページのカウントラベルセット </summary>
        public void SetDetailCountLabel(NoteData noteData,AgreeUserData[] agreeList,CommentData[] commentList)
        {
            // The counts come from the fetched list lengths and override the agree_count taken
            // from the note data.
            agreeCount = agreeList.Length;
            agreeCountLabel.text = "共感(" + agreeCount + ")";

            commentCount = commentList.Length;
            commentCountLabel.text = "コメント(" + commentCount.ToString() + ")";

            //取得したデータが0　かつ　未コメントフラグが0（コメント済み）の時"-"表記にする
            if (commentCount == NoteDefine.FALSE && noteData.comment_flag == NoteDefine.FALSE)
            {
                commentCountLabel.text = "コメント(-)";
            }
        }

        /// <summary> 全て読む[u]ボタンの表示制御 </summary>
        void ReadAllButtonSet(bool detailFlag = false)
        {
            // Detail mode shows the full text with no read-all link. List mode shows the link only
            // when the text is taller than the three-line height.
            readAllLabel.gameObject.SetActive(!detailFlag);

            //詳細画面の場合は、全文スプライト表示
            if (detailFlag)
            {
                // In NGUI a maxLineCount of 0 means no line limit.
                descriptionLabel.maxLineCount = 0;
            }
            else
            {
                // Example with 35-pixel lines: a four-line text is 140 high, above 105, so it is
                // cut to 3 lines and the link shows the open prompt. A three-line text at 105 is
                // not cut. The anchor reset lets the frame follow the shortened label.
                readAllLabel.gameObject.SetActive((descriptionLabel.height > NoteDefine.NOTE_DESCRIPTION_NORMAL_HEIGHT));

                if (descriptionLabel.height > NoteDefine.NOTE_DESCRIPTION_NORMAL_HEIGHT)
                {
                    descriptionLabel.maxLineCount = NoteDefine.NOTE_DESCRIPTION_NORMAL_LINE;
                    noteFrame.ResetAndUpdateAnchors();
                    readAllLabel.text = NoteDefine.NOTE_READALL_OPEN;
                    readAllFlag = false;
                }
            }
        }

        #region 各ボタン
        /// <summary> 共感ボタン押下時：共感追加、削除リクエスト (detailFlagで詳細ページの時もある) </summary>
        void OnClickAgree(NoteData data, bool detailFlag)
        {
            // The button stays disabled and input stays locked until the completion callback
            // re-enables both, which blocks a second request while one is pending.
            agreeButton.enabled = false;

            #region　詳細ページの時は、ノートの共感をTLページに伝達して、TLの共感も変化させる
            if (detailFlag)
            {
                LockInputManager.SharedInstance.IsLock = true;
                // agreeFlag holds the current state: true sends a cancel, false sends an add.
                if (agreeFlag) { Note_RequestHelper.SharedInstance.AgreeCancelExecute(data, DetailCancelAgreeDone); }//共感取り消し
                else { Note_RequestHelper.SharedInstance.AgreeAddExecute(data, DetailAddAgreeDone); }//共感
            }
            #endregion
            else
            {
                LockInputManager.SharedInstance.IsLock = true;
                if (agreeFlag) { Note_RequestHelper.SharedInstance.AgreeCancelExecute(data, CancelAgreeDone); }//共感取り消し
                else { Note_RequestHelper.SharedInstance.AgreeAddExecute(data, AddAgreeDone); }//共感
            }
        }

        /// <summary> SNSボタン押下時:外部スプライト(写し画像)を作り、共有処理 </summary>
        void OnClickShareSNS(NoteData data)
        {
            // Input stays locked until ShareSNS runs from the capture callback.
            LockInputManager.SharedInstance.IsLock = true;

            string text = string.Empty;
            // When a note has more than one attachment, the prefix is chosen in this order:
            // omikuji, then diet, then step count.
            if (data.omikuji_data != null) { text = NoteDefine.TEXT_SNS_OMIKUJI; }
            else if (data.diet_memo_data != null) {  text = NoteDefine.TEXT_SNS_DIET; }
            else if (data.pedometer_daily_data != null) { text = NoteDefine.TEXT_SNS_STEPCOUNT; }

            //写真がなければ、写真を撮る。
            if (imageSprite.sprite2D == null)
            {
                // With no image sprite, the note content itself is captured, with the attachment
                // prefix followed by the shared base text.
                text += NoteDefine.TEXT_SNS_BASE;
                Note_ContentCapture.Create(data, text, ShareSNS);
            }
            //写真があれば、写真をテクスチャ化して投稿(ルーム(背景画像と判別))
            else
            {
                // With an image, any attachment prefix is discarded: a URL containing room picks
                // the room text, and any other URL picks the avatar text.
                text = (data.attached_image_url.Contains("room") ? NoteDefine.TEXT_SNS_ROOM : NoteDefine.TEXT_SNS_AVATAR) + NoteDefine.TEXT_SNS_BASE;
                Note_ContentCapture.Create(imageSprite.sprite2D, text, ShareSNS);
            }
        }
        /// <summary> SNSで共有する </summary>
        void ShareSNS(Texture2D texture, string text, int postType)
        {
            // postType comes from the capture step and is passed through unchanged to the share
            // call.
            ShareSpriteSNS.SharedInstance.Exec(texture, text, "画像をSNSへ投稿しますか？", postType:postType);
            LockInputManager.SharedInstance.IsLock = false;
        }

        /// <summary> 共感処理(追加)完了:共感表示変更 </summary>
        void AddAgreeDone(NoteAgreeAddExecuteReceive res)
        {
            // The already-agreed code is handled like success, so the display catches up with the
            // server state.
            if (res.result == StaticManager.WWW_STATUS_SUCCESS || res.result == NoteDefine.WWW_ERROR_ALREADY_AGREE)
            {
                AgreeLabelReset(true);
                agreeButton.enabled = true;
            }
            else { Note_Panel_Object.SharedInstance.PopupMessage(res.message); agreeButton.enabled = true; }
            LockInputManager.SharedInstance.IsLock = false;
        }
        /// <summary> 共感処理(追加)完了:共感表示変更(双方向TO(詳細→TL)) </summary>
        void DetailAddAgreeDone(NoteAgreeAddExecuteReceive res)
        {
            if (res.result == StaticManager.WWW_STATUS_SUCCESS || res.result == NoteDefine.WWW_ERROR_ALREADY_AGREE)
            {
                AgreeLabelReset(true);
                // Runs after AgreeLabelReset, so the bar receives the incremented count.
                target_barAgree.Reset(agreeCount);
                if (target_Note != null)
                {
                    (target_Note as ListItem_Note_Normal).AgreeLabelReset(true);
                    target_Note.SetAgreeFlag(true);
                }
                agreeButton.enabled = true;
            }
            else { Note_Panel_Object.SharedInstance.PopupMessage(res.message); agreeButton.enabled = true; }
            LockInputManager.SharedInstance.IsLock = false;
        }
        /// <summary> 共感処理(削除)完了:共感表示変更(TL・共感削除) </summary>
        void CancelAgreeDone(NoteAgreeCancelExecuteReceive res)
        {
            // For a cancel, the not-agreed-yet code is handled like success, matching the add
            // path.
            if (res.result == StaticManager.WWW_STATUS_SUCCESS || res.result == NoteDefine.WWW_ERROR_NOT_AGREE_YET)
            {
                AgreeLabelReset(false);
                agreeButton.enabled = true;
            }
            else
            {
                Debug.Log("result:" + res.result);
                Note_Panel_Object.SharedInstance.PopupMessage(res.message);
                agreeButton.enabled = true;
            }
            LockInputManager.SharedInstance.IsLock = false;
        }
        /// <summary> 共感処理(削除)完了:共感表示変更(双方向TO(詳細→TL)・共感削除) </summary>
        void DetailCancelAgreeDone(NoteAgreeCancelExecuteReceive res)
        {
            if (res.result == StaticManager.WWW_STATUS_SUCCESS || res.result == NoteDefine.WWW_ERROR_NOT_AGREE_YET)
            {
                AgreeLabelReset(false);
                // The bar receives the count already decremented by AgreeLabelReset.
                target_barAgree.Reset(agreeCount);
                if (target_Note != null)
                {
                    (target_Note as ListItem_Note_Normal).AgreeLabelReset(false);
                    target_Note.SetAgreeFlag(false);
                }
                agreeButton.enabled = true;
            }
            else { Note_Panel_Object.SharedInstance.PopupMessage(res.message); agreeButton.enabled = true; }
            LockInputManager.SharedInstance.IsLock = false;
        }

        /// <summary> 共感ラベルをリセット </summary>
        public void AgreeLabelReset(bool ADD)
        {
            // Both branches toggle agreeFlag instead of setting it, so call this only once per
            // real state change. Example: with agreeCount 3, ADD shows 共感(4) and stores 4;
            // removing at 0 shows and stores 0.
            if (ADD)
            {
                agreeButton.normalSprite = NoteDefine.SPRITE_NAME_AGREE_ON;
                agreeCountLabel.text = "共感(" + (agreeCount + 1).ToString() + ")";
                SetAgreeFlag(!agreeFlag);
                agreeCount++;
            }
            else
            {
                agreeButton.normalSprite = NoteDefine.SPRITE_NAME_AGREE_OFF;
                int count = ((agreeCount > 0) ? agreeCount - 1 : agreeCount);
                agreeCountLabel.text = "共感(" + count.ToString() + ")";
                SetAgreeFlag(!agreeFlag);
                agreeCount = count;
            }
        }

        /// <summary> コメントボタン押下時:ノート詳細取得処理リクエスト </summary>
        void OnClickComment(NoteData data)
        {
            // The modal blocks the panel while the detail request is in flight.
            Note_Panel_Object.SharedInstance.modal.IsEnable = true;
            Note_RequestHelper.SharedInstance.RequestNoteDetail(data, RequestNoteDetailDone);
        }

        /// <summary> 全文を表示ボタン押下時:ノートラベル制御制御 </summary>
        void OnClickReadAll()
        {
            // readAllFlag is read before it flips. False expands the text to unlimited lines and
            // shows the close label; true collapses it back to three lines with the open label.
            readAllLabel.text = readAllFlag ? NoteDefine.NOTE_READALL_OPEN : NoteDefine.NOTE_READALL_CLOSE;
            descriptionLabel.maxLineCount = readAllFlag ? NoteDefine.NOTE_DESCRIPTION_NORMAL_LINE : 0;
            // The coroutine runs on the request helper instead of on this card.
            Note_RequestHelper.SharedInstance.StartCoroutine(TableWait());
            readAllFlag = !readAllFlag;
        }
        #endregion

        /// <summary>
        /// Waits until the end of the frame so the label has its new size before the timeline table
        /// repositions its rows.
        /// </summary>
        IEnumerator TableWait()
        {
            yield return new WaitForEndOfFrame();
            Note_Panel_Object.SharedInstance.timelineTable.Reposition();
        }
    }
}
