/*
 * Builds a birthday note list item in one of two modes. The first is a new-birthday card with a
 * message input and send button. The second is a received-birthday card whose comment button opens
 * the note detail. When a message is sent, OnClickSendMessage validates the text, converts the
 * note into a comment post and records its note id in noteId. BirthdayListRefresh later reads that
 * id once the post completes.
 */
using Common;
using Data;
using System;
using UnityEngine;

namespace Note
{
    public class ListItem_Note_Birthday : ListItem_Note_Base
    {
        /// <summary>
        /// Written by OnClickSendMessage and read by BirthdayListRefresh, which takes no
        /// parameters, so the id must be stored here between the send and the refresh.
        /// </summary>
        private uint noteId;

        /// <summary>
        /// newBirthdayFlag picks the layout and text. Either way the avatar click is wired
        /// afterwards, with the note owner's user id bound to the first parameter of OnClickAvatar.
        /// </summary>
        override public void Init(NoteData data, bool newBirthdayFlag, Action<BaseReceive> didLoad)
        {
            if (newBirthdayFlag)
            {
                InitNewBirthdayNote();
                WriteNewBirthdayNote(data, didLoad);
            }
            else
            {
                InitBirthdayNote();
                WriteBirthdayNote(data);
            }
            EventDelegate avatarEvent = new EventDelegate(this, "OnClickAvatar");
            avatarEvent.parameters[0].value = data.user_data.user_id;
            avatarButton.onClick.Add(avatarEvent);
        }
        /// <summary>
        /// Detail-screen variant: it always uses the received-birthday layout and passes detailFlag
        /// true, so the comment button is disabled.
        /// </summary>
        override public void Init(NoteData data, Action<BaseReceive, bool> didUpdate, Action<BaseReceive, bool> didDelete, Bar_Detail_Agree bar_agree, EventDelegate detailAgreeSelf, ListItem_Note_Base tlNote = null)
        {
            InitBirthdayNote();
            WriteBirthdayNote(data, true);
            EventDelegate avatarEvent = new EventDelegate(this, "OnClickAvatar");
            avatarEvent.parameters[0].value = data.user_data.user_id;
            avatarButton.onClick.Add(avatarEvent);
        }

        public void WriteNewBirthdayNote(NoteData data, Action<BaseReceive> didLoad)
        {
            birthdayInput.value = String.Empty;
            // Overwrites created with the current time, so the date labels show the moment the
            // card is built rather than a server time.
            data.created = TimeStamp.GetUnixTime(DateTime.Now);
            // Builds the description from the user's name, wrapped in NGUI colour tags.
            data.note_description = "[383c3c]今日は、[-][eb5f5f]" + data.user_data.name + "[-][383c3c]さんの誕生日です！\nメッセージを送りませんか？[-]";
            nameLabel.text = data.user_data.name;
            dateLabel.text = TimeStamp.TimeStampSet(data.created);
            descriptionLabel.text = data.note_description;
            friendIconSprite.gameObject.SetActive(data.user_data.friend_flag == NoteDefine.TRUE);
            updateIconSprite.gameObject.SetActive(data.modified > data.created);
            newIconSprite.gameObject.SetActive(data.new_flag == NoteDefine.TRUE);
            dateLabel.text = TimeStamp.BirthdayTimeStampSet(data.created);
            // Anchors the frame bottom 320 units below the description. ResetAndUpdateAnchors
            // applies the new anchor immediately.
            noteFrame.bottomAnchor.Set(descriptionLabel.transform, 0f, -320f);
            noteFrame.ResetAndUpdateAnchors();
            updateIconSprite.gameObject.SetActive(false);
            // When the input value is empty, OnClickSendMessage reads the label text instead, so
            // this default text is what gets sent if the user types nothing.
            birthdayInput.defaultText = "お誕生日おめでとうございます！これからも仲良くしてね☆";
            // The send button passes the note and the didLoad callback into OnClickSendMessage by
            // parameter index.
            EventDelegate newCommentButtonEvent = new EventDelegate(this, "OnClickSendMessage");
            newCommentButtonEvent.parameters[0].value = data;
            newCommentButtonEvent.parameters[1].value = didLoad;
            GetScript<UIButton>("SendButton").onClick.Add(newCommentButtonEvent);

        }
        
        private void WriteBirthdayNote(NoteData data, bool detailFlag = false)
        {
            // Replaces the description with a fixed message before WriteCommon renders the shared
            // fields.
            data.note_description = "[383c3c]お誕生日、おめでとうございます！\nお祝いのメッセージが届いています！[-]";
            WriteCommon(data);
            noteFrame.bottomAnchor.Set(descriptionLabel.transform, 0f, -150f);
            updateIconSprite.gameObject.SetActive(false);
            EventDelegate commentButtonEvent = new EventDelegate(this, "OnClickComment");
            commentButtonEvent.parameters[0].value = data;
            commentButton.onClick.Add(commentButtonEvent);
            // In detail mode the comment button is disabled, so tapping it cannot request the
            // detail again.
            commentButton.enabled = !detailFlag;
        }
        private void OnClickComment(NoteData data)
        {
            // Turns the modal on before the detail request; RequestNoteDetailDone receives the
            // result.
            Note_Panel_Object.SharedInstance.modal.IsEnable = true;
            Note_RequestHelper.SharedInstance.RequestNoteDetail(data, RequestNoteDetailDone);
        }
        #region バースデーメッセージ送信
        private void OnClickSendMessage(NoteData noteData, Action<BaseReceive> didLoad)
        {
            // An empty input falls back to the label text, which then holds the default message.
            string comment = birthdayInput.value != String.Empty ? birthdayInput.value : birthdayInput.label.text;
            if (IsCommentCollect(comment))
            {
                CommentPostData postData = ConvertNoteData.FromBirthdayDataToPost(noteData);
                postData.comment = comment;
                // Keeps the note id for BirthdayListRefresh, which CommentAddExecute calls back
                // after the post.
                noteId = postData.note_id;
                Debug.Log("Send NoteID:" + noteId);
                Note_RequestHelper.SharedInstance.CommentAddExecute(postData, didLoad, BirthdayListRefresh);
            }
            else
            {
                // The message is chosen from the raw input value. If the value is empty but the
                // fallback label text still fails validation, the no-input error is shown.
                string errorText = birthdayInput.value.Length == 0 ? NoteDefine.TEXT_NO_TEXT_INPUT_ERROR : NoteDefine.TEXT_COMMENT_INPUT_ERROR;
                Popup.Show(errorText, PopupType.OK,100);
            }

        }
        private void BirthdayListRefresh()
        {
            Debug.Log("Refresh NoteID:" + noteId);
            Note_RequestHelper.SharedInstance.BirthdayListSet(noteId);
        }
        #endregion
        #region バリデーション
        /// <summary>
        /// Counts newlines by the length difference after removing them. For example, "a\nb\nc" is
        /// 5 long, and 3 after removal, giving 2.
        /// </summary>
        private int CountLine(string s)
        {
            return (s.Length - s.Replace(("\n"), String.Empty).Length);
        }
        /// <summary>
        /// Drops every UTF-16 surrogate char, so characters outside the basic plane, such as most
        /// emoji, are removed entirely.
        /// </summary>
        private string CheckSurrogate(string text)
        {
            string allowText = String.Empty;
            foreach (char i in text)
            {
                if (!Char.IsSurrogate(i))
                {
                    allowText += i;
                }
            }
            return allowText;
        }
        /// <summary>
        /// Accepts 1 to 500 characters.
        /// </summary>
        private bool IsNoteCollect(string text)
        {
            if (text.Length > 0 && text.Length <= 500)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Accepts 1 to 160 characters with fewer than 10 newlines. For example, 9 newlines pass
        /// but 10 fail, even if the text is short.
        /// </summary>
        private bool IsCommentCollect(string text)
        {
            if (CountLine(text) < 10 && text.Length > 0 && text.Length <= 160)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
