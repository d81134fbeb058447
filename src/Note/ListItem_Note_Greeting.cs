/*
 * Builds a greeting note list item addressed between two users, for the timeline and for the
 * detail screen. Both Init paths wire the avatar and an edit-or-report menu, then call
 * WriteGreetingNote, which stores the update callback and fills the labels. GreetingNoteFrameSet
 * then sizes the frame. On the timeline it may instantiate a latest-comment item below the
 * description and pass that stored callback into it, so WriteGreetingNote must run before the
 * frame set.
 */
using Data;
using UnityEngine;
using System;

namespace Note
{
    public class ListItem_Note_Greeting : ListItem_Note_Base
    {
        /// <summary>
        /// Set by WriteGreetingNote and handed to the latest-comment item. In the detail path it is
        /// null.
        /// </summary>
        private Action<BaseReceive, bool> didCommentUpdate;

        /// <summary>
        /// The timeline item this detail item came from; only the detail Init sets it.
        /// </summary>
        public ListItem_Note_Base target_Note { get; private set; }

        override public void Init(NoteData data, bool newBirthdayFlag, Action<BaseReceive, bool> didUpdate)
        {
            // The base reload callback is the update callback here and the delete callback in the
            // detail Init.
            tlReload = didUpdate;
            InitGreetingNote();
            WriteGreetingNote(data, didUpdate);
            EventDelegate avatarEvent = new EventDelegate(this, "OnClickAvatar");
            avatarEvent.parameters[0].value = data.user_id;
            avatarButton.onClick.Add(avatarEvent);

            if (data.user_data.self_flag == NoteDefine.TRUE)
            {
                EventDelegate menuEvent = new EventDelegate(this, "OnClickEditNote");
                menuEvent.parameters[0].value = data;
                menuEvent.parameters[1].value = didUpdate;
                menuEvent.parameters[2].value = didUpdate;
                menuButton.onClick.Add(menuEvent);
            }
            else
            {
                EventDelegate menuEvent = new EventDelegate(this, "OnClickReportNote");
                menuEvent.parameters[0].value = data;
                menuButton.onClick.Add(menuEvent);
            }
        }

        public override void Init(NoteData data, Action<BaseReceive, bool> didUpdate, Action<BaseReceive, bool> didDelete, Bar_Detail_Agree bar_agree, EventDelegate detailAgreeSelf, ListItem_Note_Base tlNote = null)
        {
            tlReload = didDelete;
            target_Note = tlNote;
            InitGreetingNote();

            EventDelegate avatarEvent = new EventDelegate(this, "OnClickAvatar");
            avatarEvent.parameters[0].value = data.user_id;
            avatarButton.onClick.Add(avatarEvent);
            if (data.user_data.self_flag == NoteDefine.TRUE)
            {
                EventDelegate menuEvent = new EventDelegate(this, "OnClickEditNote");
                menuEvent.parameters[0].value = data;
                menuEvent.parameters[1].value = didUpdate;
                menuEvent.parameters[2].value = didDelete;
                menuButton.onClick.Add(menuEvent);
            }
            else
            {
                EventDelegate menuEvent = new EventDelegate(this, "OnClickReportNote");
                menuEvent.parameters[0].value = data;
                menuButton.onClick.Add(menuEvent);
            }

            // Written last in the detail path, with no comment callback and detailFlag true, so no
            // latest-comment item is created.
            WriteGreetingNote(data, null, true);
        }

        public override void Init(NotePostData post, Sprite image=null)
        {
            InitGreetingPreview();
            SetAvatarSprite(Note_RequestHelper.SharedInstance.myAvatarSpriteR);
            nameLabel.text = Note_RequestHelper.SharedInstance.myUserData.name;
            descriptionLabel.text = post.note_description;
            // Appends the addressed-to suffix to the counterpart's name.
            counterPartNameLabel.text = post.counterpart_user_name+"さんへ";
        }
        private void WriteGreetingNote(NoteData data, Action<BaseReceive, bool> didUpdate, bool detailFlag = false)
        {
            didCommentUpdate = didUpdate;

            // For the user's own note, it shows the counterpart with the addressed-to suffix;
            // otherwise it shows the author with the from suffix.
            string name = data.user_data.self_flag == 1 ? data.counterpart_user_data.name : data.user_data.name;
            string honorific = data.user_data.self_flag == 1 ? "さんへ" : "さんより";
            counterPartNameLabel.text = name + honorific;

            // The frame sizing that follows reads descriptionLabel's height and position after
            // WriteCommon.
            WriteCommon(data);
            EventDelegate commentButtonEvent = new EventDelegate(this, "OnClickComment");
            commentButtonEvent.parameters[0].value = data;
            commentButton.onClick.Add(commentButtonEvent);
            GreetingNoteFrameSet(data, detailFlag);

        }
        public void GreetingNoteFrameSet(NoteData data, bool detailFlag = false)
        {
            if (!detailFlag)
            {
                // Only a non-empty latest comment creates a child comment item.
                if (data.latest_comment != String.Empty)
                {
                    // The prefab depends on whether the latest comment is the user's own.
                    string prefabPath = data.latest_comment_user_data.self_flag == NoteDefine.TRUE ? "Prefabs/Note/ListItem_Note_Comment_Self" : "Prefabs/Note/ListItem_Note_Comment_Other";
                    // Offset below the description. For example, height 100 at y -50 gives 100 +
                    // 50 + 61 = 211.
                    var deltaY = descriptionLabel.height - descriptionLabel.transform.localPosition.y + 61;
                    GameObject temp2 = (GameObject)Instantiate(Resources.Load(prefabPath), transform);
                    latestComment = temp2.GetComponent<ListItem_Note_Comment>();
                    latestComment.Init(data, didCommentUpdate);
                    // アイコンの上書きとレイアウトのずらし
                    Note_RequestHelper.SharedInstance.StartCoroutine(Note_RequestHelper.SharedInstance.NoteLargeAvatarTextureDownLoad(latestComment.SetAvatarSprite, data.latest_comment_user_data));
                    latestComment.transform.localPosition = Vector3.down * deltaY;
                    // For example, a comment widget 120 high at y -211 gives 120 + 211 + 140 =
                    // 471. The bottom is then anchored 196 below the comment label.
                    noteFrame.height = latestComment.GetComponent<UIWidget>().height- (int)latestComment.transform.localPosition.y + 140;
                    noteFrame.bottomAnchor.Set(latestComment.commentLabel.transform, 0f, -196f);
                    noteFrame.ResetAndUpdateAnchors();
                }
                else
                {
                    // With no comment, for example description height 100 at y -50, the height is
                    // 100 + 50 + 196 = 346.
                    noteFrame.height = descriptionLabel.height - (int)descriptionLabel.transform.localPosition.y + 196;
                }
            }
            else
            {
                // On the detail screen the comment button is disabled. The height is set only when
                // there are no comments.
                commentButton.isEnabled = false;
                if (data.comment_count == 0)
                {
                    noteFrame.height = descriptionLabel.height - (int)descriptionLabel.transform.localPosition.y + 196;
                    
                }
            }
        }
        private void OnClickComment(NoteData data)
        {
            Note_Panel_Object.SharedInstance.modal.IsEnable = true;
            Note_RequestHelper.SharedInstance.RequestNoteDetail(data, RequestNoteDetailDone);
        }
    }
}
