/*
 * Fills a comment row from one of several sources: a note's latest comment, a full comment on the
 * detail screen, a plain comment, or previews of a pending comment, a parent comment or a greeting
 * post. Each Init first calls a base layout initialiser. It then binds button handlers by method
 * name through EventDelegate, filling their parameters by index, and finally sets the labels and
 * icons. The self flag on the commenter decides whether the menu button edits or reports the
 * comment.
 */
using System;
using Data;
using UnityEngine;
using Common;

namespace Note
{
    public class ListItem_Note_Comment : ListItem_Note_Base
    {

        /// <summary>
        /// Used for the latest comment shown under a timeline note; GreetingNoteFrameSet
        /// instantiates this item and calls this overload.
        /// </summary>
        public void Init(NoteData data, Action<BaseReceive, bool> didUpdate)
        {
            InitComment();

            EventDelegate avatarEvent = new EventDelegate(this, "OnClickAvatar");
            avatarEvent.parameters[0].value = data.latest_comment_user_id;
            avatarButton.onClick.Add(avatarEvent);

            // The commenter's own comment gets the edit handler. Anyone else's gets the report
            // handler, with user id, note type, note id and comment id in that order.
            if (data.latest_comment_user_data.self_flag == NoteDefine.TRUE)
            {
                EventDelegate menuEvent = new EventDelegate(this, "OnClickEditLatestComment");
                menuEvent.parameters[0].value = data;
                menuEvent.parameters[1].value = didUpdate;
                menuEvent.parameters[2].value = didUpdate;
                menuButton.onClick.Add(menuEvent);
            }
            else
            {
                EventDelegate menuEvent = new EventDelegate(this, "OnClickReportComment");
                menuEvent.parameters[0].value = data.latest_comment_user_id;
                menuEvent.parameters[1].value = data.note_type;
                menuEvent.parameters[2].value = data.note_id;
                menuEvent.parameters[3].value = data.latest_comment_id;
                menuButton.onClick.Add(menuEvent);
            }

            nameLabel.text = data.latest_comment_user_data.name;
            commentLabel.text = data.latest_comment;
            dateLabel.text = TimeStamp.TimeStampSet(data.latest_comment_created);
            // The new icon shows whenever the note has any unread comments, not just when this
            // comment is new.
            newIconSprite.gameObject.SetActive(data.new_comment_count != 0);
            friendIconSprite.gameObject.SetActive(data.latest_comment_user_data.friend_flag == NoteDefine.TRUE);
        }
        /// <summary>
        /// Full comment row on the detail screen, with avatar, edit-or-report menu, and a reply
        /// button where the note type allows it.
        /// </summary>
        public void Init(NoteData noteData, CommentData commentData, uint noteType, Action<BaseReceive> didAdd, Action<BaseReceive, bool> didUpdate, Action<BaseReceive, bool> didDelete)
        {
            InitComment();
            //----------------------------------------------------
            // EventDelegate
            //----------------------------------------------------

            // アバターボタン
            EventDelegate avatarEvent = new EventDelegate(this, "OnClickAvatar");
            avatarEvent.parameters[0].value = commentData.user_data.user_id;
            avatarButton.onClick.Add(avatarEvent);

            // 編集or通報ボタン
            if (commentData.user_data.self_flag == NoteDefine.TRUE)
            {
                EventDelegate menuEvent = new EventDelegate(this, "OnClickEditComment");
                menuEvent.parameters[0].value = noteData;
                menuEvent.parameters[1].value = commentData;
                menuEvent.parameters[2].value = didUpdate;
                menuEvent.parameters[3].value = didDelete;
                menuButton.onClick.Add(menuEvent);
            }
            else
            {
                EventDelegate menuEvent = new EventDelegate(this, "OnClickReportComment");
                menuEvent.parameters[0].value = commentData.user_id;
                menuEvent.parameters[1].value = noteType;
                menuEvent.parameters[2].value = commentData.note_id;
                menuEvent.parameters[3].value = commentData.comment_id;
                menuButton.onClick.Add(menuEvent);
            }

            //----------------------------------------------------
            // 基本情報
            //----------------------------------------------------
            nameLabel.text = commentData.user_data.name;
            commentLabel.text = commentData.comment;
            dateLabel.text = TimeStamp.TimeStampSet(commentData.created);
            newIconSprite.gameObject.SetActive(commentData.new_flag == NoteDefine.TRUE);
            friendIconSprite.gameObject.SetActive(commentData.user_data.friend_flag == NoteDefine.TRUE);

            // Note type 4 skips the date repositioning and the reply button entirely, so the reply
            // button keeps whatever state the prefab gives it.
            if (noteData.note_type != 4u)
            {
                // モーメントごとで更新日時の位置を変更
                Common.TransformExt.SetLocalPositionX(dateLabel.transform, commentData.user_data.self_flag == NoteDefine.TRUE ? 153 : 34);

                // Reply is offered only when the note has no hard limit and accepts comments. Its
                // x position then follows the same self or other split.
                replyButton.gameObject.SetActive(noteData.hard_limit_flag == NoteDefine.FALSE && noteData.comment_flag == NoteDefine.TRUE);
                Common.TransformExt.SetLocalPositionX(replyButton.transform, commentData.user_data.self_flag == NoteDefine.TRUE ? 239 : 120);

                EventDelegate replyEvent = new EventDelegate(this, "OnClickReply");
                replyEvent.parameters[0].value = noteData;
                replyEvent.parameters[1].value = commentData;
                replyEvent.parameters[2].value = didAdd;
                replyButton.onClick.Add(replyEvent);
            }

            // NPC commenters get different behaviour, and this block runs last so it can override
            // the setup above.
            if (commentData.user_data.npc_flag == NoteDefine.TRUE)
            {
                // Clears the OnClickAvatar delegate added earlier, so only the popup handler runs.
                avatarButton.onClick.Clear();
                EventDelegate.Add(avatarButton.onClick, () =>
                {
                    Popup messagePopup = Popup.Show(commentData.user_data.name + NoteDefine.TEXT_VISIT_NPC_ISLAND, PopupType.OK_Cancel);
                    messagePopup.OnClickOk += () =>
                    {
                        // After OK, the screen fades first; the boot mode is then set to Mikeo
                        // before the Garden scene loads, so the scene starts in that mode.
                        LoadingManager.Instance.FadeIn(() =>
                        {
                            StaticManager.gardenBoot = Garden.BootMode.Mikeo;
                            CLifeSceneManager.LoadScene("Garden");
                        });
                    };
                });

                // Hides menu and reply even if the reply visibility check above enabled them.
                menuButton.gameObject.SetActive(false);
                replyButton.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Minimal comment row with no menu wiring. The reply button shows only when noteType is 1.
        /// </summary>
        public void Init(CommentData data, uint noteType)
        {
            InitComment();

            // アバターボタン
            EventDelegate avatarEvent = new EventDelegate(this, "OnClickAvatar");
            avatarEvent.parameters[0].value = data.user_id;
            avatarButton.onClick.Add(avatarEvent);

            nameLabel.text = data.user_data.name;
            commentLabel.text = data.comment;
            dateLabel.text = TimeStamp.TimeStampSet(data.created);
            newIconSprite.gameObject.SetActive(data.new_flag != 0);
            friendIconSprite.gameObject.SetActive(data.user_data.friend_flag == NoteDefine.TRUE);

            replyButton.gameObject.SetActive(noteType==1);
        }
        /// <summary>
        /// Preview of the user's own comment before it is posted. It uses the cached avatar sprite
        /// and name, and disables the avatar button and menu.
        /// </summary>
        public override void Init(CommentPostData post)
        {
            InitCommentPreview();
            SetAvatarSprite(Note_RequestHelper.SharedInstance.myAvatarSpriteR);
            nameLabel.text = Note_RequestHelper.SharedInstance.myUserData.name;
            avatarButton.isEnabled = false;
            commentLabel.text = post.comment;
            menuButton.gameObject.SetActive(false);
        }
        override public void Init(CommentData parent)
        {
            InitCommentPreview();
            // The avatar arrives asynchronously: the coroutine runs on this component and calls
            // SetAvatarSprite when the download finishes.
            StartCoroutine(Note_RequestHelper.SharedInstance.NoteLargeAvatarTextureDownLoad(SetAvatarSprite, parent.user_data));
            friendIconSprite.gameObject.SetActive(false);
            nameLabel.text = parent.user_data.name;
            // Formats the Unix creation time as year.month.day hour:minute.
            dateLabel.text = parent.created.UnixToDateTime().ToString("yyyy.MM.dd HH:mm");
            commentLabel.text = parent.comment;
            menuButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Greeting-post preview drawn with this comment item, using the user's own avatar and
        /// name.
        /// </summary>
        public override void Init(NotePostData post, Sprite image = null)
        {
            InitGreetingPreview();
            SetAvatarSprite(Note_RequestHelper.SharedInstance.myAvatarSpriteR);
            nameLabel.text = Note_RequestHelper.SharedInstance.myUserData.name;
            descriptionLabel.text = post.note_description;
        }
    }
}
