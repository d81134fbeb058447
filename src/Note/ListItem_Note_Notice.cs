/*
 * Fills a notice entry from a HistoryData record and opens the related note's detail view when the
 * entry is tapped. Init starts the small-avatar download, sets the name, time and a description
 * chosen from the notice flags, and binds the open and avatar handlers by method name. OnClickOpen
 * requests the note detail. On success, RequestNoticeDetailDone creates the detail view from a
 * prefab, passes on the stored reload callback and clears the new icon; on failure it shows the
 * server message.
 */
using Common;
using Data;
using System;
using UnityEngine;

namespace Note
{
    /// <summary>
    /// ノートのリストアイテムクラス(ノート通知)
    /// </summary>
    public class ListItem_Note_Notice : ListItem_Note_Base
    {
        #region 初期化

        /// <summary> ノートテンプレート初期化：通知リスト用のセットアップ </summary>
        public override void Init(HistoryData data, System.Action<BaseReceive, bool> didDelete)
        {
            // Stored first because RequestNoticeDetailDone later passes it to the detail view.
            tlReload = didDelete;

            InitNotice();

            // The avatar arrives later through SetAvatarSprite once the download coroutine
            // finishes.
            Note_RequestHelper.SharedInstance.StartCoroutine(Note_RequestHelper.SharedInstance.NoteSmallAvatarTextureDownLoad(SetAvatarSprite, data.user_data));
            nameLabel.text = data.user_data.name + "さん";
            dateLabel.text = TimeStamp.NoteNoticeTimeStampSet(data.created, data.elapsed);
            descriptionLabel.text = SetNoteNoticeDescriptionText(data);
            newIconSprite.gameObject.SetActive(data.new_flag == NoteDefine.TRUE);
            // NPC senders get a disabled avatar button.
            avatarButton.enabled = (data.user_data.npc_flag == NoteDefine.TRUE ? false : true);

            EventDelegate eventDelegate = new EventDelegate(this, "OnClickOpen");
            eventDelegate.parameters[0].value = data;
            commentButton.onClick.Add(eventDelegate);

            EventDelegate avatarClickDelegate = new EventDelegate(this, "OnClickAvatar");
            avatarClickDelegate.parameters[0].value = data.user_id;
            avatarButton.onClick.Add(avatarClickDelegate);
        }
        #endregion

        #region 通知種類により説明文を設定

        /// <summary> 通知の種類から説明文を取得 </summary>
        string SetNoteNoticeDescriptionText(HistoryData data)
        {
            //共感通知を優先とする
            if (data.agree_flag == NoteDefine.TRUE)
            {
                return NoteDefine.TEXT_NOTICE_AGREE;
            }

            switch (data.note_type)
            {
                case NoteDefine.NUM_NOTE_TYPE_NORMAL:
                case NoteDefine.NUM_NOTE_TYPE_BIRTHDAY:
                    return data.reply_flag == NoteDefine.FALSE ? NoteDefine.TEXT_NOTICE_COMMENT : NoteDefine.TEXT_NOTICE_REPLY;
                case NoteDefine.NUM_NOTE_TYPE_GREETING:
                    return NoteDefine.TEXT_NOTICE_GREETING;
                default:
                    Debug.LogError("ノート通知条件漏れ");
                    return string.Empty;
            }
        }
        #endregion

        #region OnCommentClickで通知確認


        /// <summary> ノート通知のオープンボタン押下時:ノートIDからノートの詳細情報取得 </summary>
        void OnClickOpen(HistoryData data)
        {
            Note_Panel_Object.SharedInstance.modal.IsEnable = true;
            Note_RequestHelper.SharedInstance.RequestNoteDetail(data, RequestNoticeDetailDone);
        }

        /// <summary> 通知ノート取得完了イベント </summary>
        void RequestNoticeDetailDone(NoteGetReceive res)
        {
            if (res.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                //Prefab準備
                GameObject view = (GameObject)Instantiate(Resources.Load("Prefabs/Note/View_Note_Detail"), Note_Panel_Object.SharedInstance.topPanel.transform);
                // The fetched note, comments and agree users go to the new detail view together
                // with the stored reload callback.
                view.GetOrAddComponent<View_Note_Detail>().Init(res.note_data, res.comment_list, res.agree_user_list, tlReload, null);
                // The new mark is cleared only after a successful fetch.
                newIconSprite.gameObject.SetActive(false);
            }
            else { Note_Panel_Object.SharedInstance.PopupMessage(res.message); }
        }
        #endregion

    }
}
