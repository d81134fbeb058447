/*
 * Shows one comment in a note's thread. WriteCommentData stores the comment and the detail script,
 * then lays out the items for the player's own comment or another player's comment. It decides
 * whether replies are allowed and finally writes the name, date, text, friend icon and new icon.
 * WritePreviewData shows an unsent post with the player's own name, with the avatar button
 * disabled and the menu and reply buttons hidden. The reply and menu clicks store this instance in
 * the control's savedComment before handing off, so the control knows which comment is being acted
 * on.
 */
using UnityEngine;
using Data;

namespace NoteSquare
{
    public class NoteSQCommentPrefabScript : MonoBehaviour
    {
        [System.NonSerialized]
        public NoteSQDetailScript noteDetail;
        [System.NonSerialized]
        public CommentData commentData;

        public UIWidget commentFrame;
        public UIButton avatarButton;
        public UISprite commentBaloon;
        public GameObject frameLine;
        public UILabel nameLabel;
        public UILabel commentLabel;
        public UILabel dateLabel;
        public GameObject newIcon;
        public GameObject menuButton;
        public GameObject friendIcon;
        public GameObject replyButton;

        /// <summary>
        /// Must run before any click handler, since all of them read commentData or noteDetail.
        /// </summary>
        public void WriteCommentData(CommentData cD, NoteSQDetailScript nP)
        {
            commentData = cD;
            noteDetail = nP;
            WriteNormalComment();
        }

        /// <summary>
        /// Only the name and text are written here and commentData is left as it was, which is why
        /// the avatar, menu and reply controls are switched off.
        /// </summary>
        public void WritePreviewData(Note.CommentPostData post, NoteSQDetailScript nP)
        {
            noteDetail = nP;
            nameLabel.text = noteDetail.nSQCS.savedMyUserData.name;
            commentLabel.text = post.comment;
            avatarButton.enabled = false;
            menuButton.gameObject.SetActive(false);
            replyButton.gameObject.SetActive(false);
        }
        
        private void WriteNormalComment()
        {
            //avatarButton書き出し
            switch (commentData.user_data.self_flag)
            {
                case 0:
                    SetOtherCommentPos();
                    break;
                case 1:
                    SetMyCommentPos();
                    break;
            }
            // Examples: comment_flag 1 with hard_limit_flag 0 shows reply; comment_flag 0 hides it
            // whatever the limit; comment_flag 1 with hard_limit_flag 1 hides it. The result is
            // then further limited to non-NPC users.
            if (noteDetail.noteData.comment_flag == 1 &&
                noteDetail.noteData.hard_limit_flag == 0)
            {
                Debug.Log("コメントを許可,上限に未到達");
                replyButton.gameObject.SetActive(true);
            }
            else if (noteDetail.noteData.comment_flag == 0)
            {
                Debug.Log("コメントを不許可");
                replyButton.gameObject.SetActive(false);
            }
            else if (noteDetail.noteData.hard_limit_flag == 1)
            {
                Debug.Log("コメント数が上限に到達");
                replyButton.gameObject.SetActive(false);
            }



            //管理マンだったら返信不可
            replyButton.gameObject.SetActive(replyButton.activeSelf && commentData.user_data.npc_flag == 0);



            // WriteBase runs last because it ends by refreshing the date label's anchors, which
            // the layout methods above have just set.
            WriteBase();
        }

        private void WriteBase()
        {
            avatarButton.pressed = Color.white;
            nameLabel.text = commentData.user_data.name;
            dateLabel.text = Note.TimeStamp.TimeStampSet(commentData.created);
            commentLabel.text = commentData.comment;
            if (commentData.user_data.friend_flag == 1)
            {
                friendIcon.SetActive(true);
            }
            else
            {
                friendIcon.SetActive(false);
            }
            // The new icon appears only on friends' or own comments with new_flag 1; other users'
            // comments never show it.
            if (commentData.user_data.friend_flag == 1 ||
                 commentData.user_data.self_flag == 1)
            {
                if (commentData.new_flag == 1)
                {
                    newIcon.SetActive(true);
                }
                else
                {
                    newIcon.SetActive(false);
                }
            }
            else
            {
                newIcon.SetActive(false);
            }
        

            //管理人だったらメニューボタン消す
            menuButton.SetActive(commentData.user_data.npc_flag == 0);
            // Recomputes the date anchors after the comment text is written, so the date follows
            // the text label's new size.
            dateLabel.ResetAndUpdateAnchors();
        }

        private void SetMyCommentPos()
        {
        		// Own comments put the avatar at x −212 and flip the balloon horizontally, while
        		// other players' comments put the avatar at x 212 with no flip.
        		avatarButton.transform.localPosition = new Vector3(-212f, -121f, 0f);
				newIcon.transform.localPosition = new Vector3(-90f, -27f, 0f);
				nameLabel.transform.localPosition = new Vector3(-140f, -80f, 0f);
				commentBaloon.transform.localPosition = new Vector3(-183f, -103f, 0f);
				commentLabel.transform.localPosition = new Vector3(-151f, -140f, 0f);
				menuButton.transform.localPosition = new Vector3(250f, -80f, 0f);

				commentBaloon.flip = UIBasicSprite.Flip.Horizontally;

				// The date spans the comment label's width inset by 112 on each side and sits
				// between 58 and 38 units below the label's bottom edge; both layouts use the same
				// anchor.
				dateLabel.SetAnchor(commentLabel.gameObject, 0f, 112, 0f, -58, 1f, -112, 0f, -38);
				replyButton.transform.localPosition = new Vector3(239f, 0f, 0f);
        }

        private void SetOtherCommentPos()
        {
        		avatarButton.transform.localPosition = new Vector3(212f, -121f, 0f);
				newIcon.transform.localPosition = new Vector3(-230f, -27f, 0f);
				nameLabel.transform.localPosition = new Vector3(-270f, -80f, 0f);
				commentBaloon.transform.localPosition = new Vector3(-290f, -103f, 0f);
				commentLabel.transform.localPosition = new Vector3(-270f, -140f, 0f);
				menuButton.transform.localPosition = new Vector3(110f, -80f, 0f);

				commentBaloon.flip = UIBasicSprite.Flip.Nothing;

				dateLabel.SetAnchor(commentLabel.gameObject, 0f, 112, 0f, -58, 1f, -112, 0f, -38);
				replyButton.transform.localPosition = new Vector3(120f, 0f, 0f);
        }

        public void AvatarButtonOnClick()
        {
            // A non-NPC user's avatar opens their profile. An NPC's avatar instead asks whether to
            // visit the island and loads the Garden scene when the player answers OK.
            if( commentData.user_data.npc_flag == 0 ) {
            	Profile.ProfileAvatar profile = Profile.ProfileAvatar.Show( commentData.user_id, 50 );
	            profile.transform.parent = noteDetail.nSQCS.uiRoot.transform;
            } else {
            	Common.Popup popup = Common.Popup.Show( commentData.user_data.name + Note.NoteDefine.TEXT_VISIT_NPC_ISLAND, Common.PopupType.OK_Cancel );
            
            	popup.OnClickOk += () => {
            		// npc遷移
    				Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.FadeIn(()=>{
    					// The boot mode is set inside the fade callback, just before LoadScene, so
    					// Garden starts in Mikeo mode.
    					Common.StaticManager.gardenBoot = Garden.BootMode.Mikeo;
		            	Common.CLifeSceneManager.LoadScene("Garden");
		            	});
		            	return;
            	};
            }
        }

        public void ReplyButtonOnClick()
        {
            // savedComment is set before the control's handler runs, because that handler works on
            // the saved comment.
            noteDetail.nSQCS.savedComment = this;
            noteDetail.nSQCS.ReplyCommentButtonOnClick();
        }

        public void MenuButtonOnClick()
        {
            Debug.Log("MenuButtonOnClick");
            noteDetail.nSQCS.savedComment = this;
            // A self_flag of 0 opens the menu for another player's comment and 1 opens the menu
            // for the player's own comment; other values open nothing.
            switch (commentData.user_data.self_flag)
            {
                case 0:
                    noteDetail.nSQCS.otherCommentPopupPanel.SetActive(true);
                    break;
                case 1:
                    noteDetail.nSQCS.myCommentPopupPanel.SetActive(true);
                    break;
            }
        }
    }
}
