/*
 * Sets up the posting entry at the top of a timeline. Its input button opens the note input view:
 * in normal mode on the user's own timeline and in greeting mode on another user's. For another
 * user, InitPosting also switches the layout through InitOtherPosting, shows that user's name,
 * binds the avatar tap and starts the large-avatar download.
 */
using Data;
using System;
using UnityEngine;

namespace Note
{
    /// <summary>
    /// ノートのリストアイテムクラス(投稿申請枠)
    /// </summary>
    public class ListItem_Note_Posting : ListItem_Note_Base
    {
        #region　プロパティメソッド

        /// <summary> 投稿ボタン押下時:投稿ページオープンイベント </summary>
        void OnClickInput(System.Action<BaseReceive> didLoad, bool otherUserFlag)
        {
            // Every tap creates a new input view under the top panel.
            GameObject view = (GameObject)Instantiate(Resources.Load("Prefabs/Note/View_Note_Input"), Note_Panel_Object.SharedInstance.topPanel.transform);
            if (!otherUserFlag)
            {
                view.GetOrAddComponent<View_Note_Input>().InitNormalInput(didLoad);
            }
            else
            {
                view.GetOrAddComponent<View_Note_Input>().InitGreetingInput(didLoad);
            }
        }
        #endregion

        #region 初期化

        /// <summary> ノート投稿初期化：ノートリスト用のセットアップ </summary>
        public void InitPosting(System.Action<BaseReceive> didLoad, bool otherUserFlag)
        {
            EventDelegate eventDelegate = new EventDelegate(this, "OnClickInput");
            // The parameters follow OnClickInput's order: the load callback first, then the
            // other-user flag.
            eventDelegate.parameters[0].value = didLoad;
            eventDelegate.parameters[1].value = otherUserFlag;
            GetScript<UIButton>("InputButton").onClick.Add(eventDelegate);

            //仕様：矢印・・・他者の場合において、非表示化、オブジェクトの拡大化処理
            if (otherUserFlag)
            {
                InitOtherPosting();
                // The name and the avatar binding both read otherUserData from the request helper,
                // which must already be filled at this point.
                descriptionLabel.text = Note_RequestHelper.SharedInstance.otherUserData.name + "さん";

                EventDelegate avatarClickDelegate = new EventDelegate(this, "OnClickAvatar");
                avatarClickDelegate.parameters[0].value = Note_RequestHelper.SharedInstance.otherUserData.user_id;
                EventDelegate.Add(avatarButton.onClick, avatarClickDelegate);

                Note_RequestHelper.SharedInstance.StartCoroutine(Note_RequestHelper.SharedInstance.NoteLargeAvatarTextureDownLoad(SetAvatarSprite, Note_RequestHelper.SharedInstance.otherUserData));
            }
        }
        #endregion
    }
}
