/*
 * Fills one comment row under a note from CommentData and sends the row's button clicks to the
 * shared note controller reached through nPS.nCS. WriteCommentData must run first, because it
 * stores the commentData and nPS that the other methods read. The layout depends on the note type
 * and on whether the comment is the user's own. Own comments sit mirrored on the left with a
 * flipped balloon. NPC comments lose their reply and menu buttons, and their avatar offers a trip
 * to the Garden scene.
 */
using UnityEngine;
using Common;
using Profile;
using Garden;

namespace Note{
	public class CommentPrefabScript : MonoBehaviour {


		//コメントプレハブにデータとプレイヤーの情報を格納
		///プレハブが持つパーツを格納
		public NotePrefabScript nPS;//このコメントプレハブの親

		public Data.CommentData commentData;
		public UIWidget commentFrame;
		public UIButton avatarButton;
		public UISprite commentBaloon;
		public GameObject frameLine;
		public UILabel nameLabel;
		public UILabel commentLabel;
		public UILabel dateLabel;
		public GameObject newIcon;
		public GameObject updateIcon;
		public GameObject menuButton;
		public GameObject friendIcon;
		public GameObject replyButton;

		public bool directFlag = false;

		///コメント情報の書き込み
		public void WriteCommentData(Data.CommentData cD, NotePrefabScript nP)
		{
			commentData = cD as Data.CommentData;
			nPS = nP;

			// Types 1 and 3 share the normal layout and type 4 uses the direct one; any other type
			// writes nothing and leaves the prefab as instantiated.
			switch(nPS.noteData.note_type)
			{
			case 1://通常つぶやき
				Debug.Log("WriteNormalComment");
				WriteNormalComment();
				break;

			case 3://誕生日つぶやき
				Debug.Log("WriteBirthdayComment");

				WriteNormalComment();
				break;

			case 4://直撃つぶやき
				Debug.Log("WriteDirectComment");

				WriteDirectComment();
				break;
			}
		}


		//コメントプレビューの書き込み
		public void WritePreviewData(CommentPostData post, NotePrefabScript nP)
		{
			// Only the name and text are written, taken from the user's own saved data; positions,
			// date and icons keep their prefab state, and the avatar, menu and reply controls are
			// switched off.
			nPS = nP;

			nameLabel.text = nPS.nCS.savedMyUserData.name;
			commentLabel.text = post.comment;
			avatarButton.enabled = false;
			menuButton.gameObject.SetActive(false);
			replyButton.gameObject.SetActive(false);
		}


		///通常つぶやきとその他共通の項目を読み込む
		void WriteNormalComment()
		{
			///コメントの表示位置の設定

			switch(commentData.user_data.self_flag)
			{
			case 0:
				SetOtherCommentPos();
				break;

			case 1:
				SetMyCommentPos();
				break;
			}

			// Reply shows only when comments are allowed and the hard limit is not reached; a
			// comment_flag of 1 with a hard_limit_flag other than 0 or 1 matches no branch and
			// leaves the button as it was.
			if(nPS.noteData.comment_flag == 1 && nPS.noteData.hard_limit_flag == 0)
			{
				Debug.Log("コメントを許可,上限に未到達");
				replyButton.gameObject.SetActive(true);
			}
			else if(nPS.noteData.comment_flag == 0)
			{
				Debug.Log("コメントを不許可");
				replyButton.gameObject.SetActive(false);
			}
			else if(nPS.noteData.hard_limit_flag == 1)
			{
				Debug.Log("コメント数が上限に到達");
				replyButton.gameObject.SetActive(false);
			}

			// This runs after the branches above, so an NPC comment never shows reply, whatever
			// the note's flags.
			replyButton.gameObject.SetActive(replyButton.gameObject.activeSelf && (commentData.user_data.npc_flag == 0));

			WriteBase();

		}

		void WriteDirectComment()
		{
			switch(commentData.user_data.self_flag)
			{
			case 0:
				SetOtherDirectCommentPos();
				break;

			case 1:
				SetMyDirectCommentPos();
				break;
			}
			
			// Direct notes have no reply, so the direct layouts never position this button.
			replyButton.SetActive(false);//直撃つぶやきには無い
			WriteBase();
		}

		///全コメント種の共通項目
		void WriteBase()
		{
			avatarButton.pressed = Color.white;
			nameLabel.text = commentData.user_data.name;
			dateLabel.text = TimeStamp.TimeStampSet(commentData.created);
			commentLabel.text = commentData.comment;


//			コメントがフレンドまたは自分のコメントならNewフラグを表示
			if(commentData.user_data.friend_flag == 1)
			{
				friendIcon.SetActive(true);
			}
			else
			{
				friendIcon.SetActive(false);
			}

			// Example: friend_flag 0 and self_flag 0 hide the new icon even when new_flag is 1.
			if(commentData.user_data.friend_flag == 1 || commentData.user_data.self_flag == 1)
			{
				if(commentData.new_flag == 1)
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

			menuButton.SetActive(commentData.user_data.npc_flag == 0);
			// The layout methods set the date label's anchor offsets before this runs; resetting
			// here makes NGUI recompute its position from them.
			dateLabel.ResetAndUpdateAnchors();
		}

		///コメントを自分の位置に変更
		void SetMyCommentPos()
		{
			// Own comments put the avatar on the left (x -212, against 212 for others) and the
			// menu at x 250, and they flip the balloon horizontally.
			avatarButton.transform.localPosition = new Vector3(-212f,-121f,0f);
			newIcon.transform.localPosition = new Vector3(-90f,-27f,0f);
			nameLabel.transform.localPosition = new Vector3(-140f,-80f,0f);
			commentBaloon.transform.localPosition = new Vector3(-183f,-103f,0f);
			commentLabel.transform.localPosition = new Vector3(-151f,-140f,0f);
			menuButton.transform.localPosition = new Vector3(250f,-80f,0f);
			commentBaloon.flip = UIBasicSprite.Flip.Horizontally;
			// The anchor offsets match the other-user layout; only element positions and the flip
			// differ.
			dateLabel.SetAnchor(commentLabel.gameObject,0.0f,112,0.0f,-58,1.0f,-112,0.0f,-38);
			replyButton.transform.localPosition = new Vector3(239f,0f,0f);
		}

		///コメントをその他の位置に変更
		void SetOtherCommentPos()
		{
			avatarButton.transform.localPosition = new Vector3(212f,-121f,0f);
			newIcon.transform.localPosition = new Vector3(-230f,-27f,0f);
			nameLabel.transform.localPosition = new Vector3(-270f,-80f,0f);
			commentBaloon.transform.localPosition = new Vector3(-290f,-103f,0f);
			commentLabel.transform.localPosition = new Vector3(-270f,-140f,0f);
			menuButton.transform.localPosition = new Vector3(110f,-80f,0f);
			commentBaloon.flip = UIBasicSprite.Flip.Nothing;
			dateLabel.SetAnchor(commentLabel.gameObject,0.0f,112,0.0f,-58,1.0f,-112,0.0f,-38);
			replyButton.transform.localPosition = new Vector3(120f,0f,0f);
		}

		///直撃つぶやきのコメントを自分の位置に変更
		void SetMyDirectCommentPos()
		{
			avatarButton.transform.localPosition = new Vector3(-212f,-121f,0f);
			newIcon.transform.localPosition = new Vector3(-90f,-27f,0f);
			nameLabel.transform.localPosition = new Vector3(-140f,-80f,0f);
			commentBaloon.transform.localPosition = new Vector3(-183f,-103f,0f);
			commentLabel.transform.localPosition = new Vector3(-151f,-140f,0f);
			menuButton.transform.localPosition = new Vector3(250f,-80f,0f);
			// Direct layouts widen the date anchor, using a left offset of 224 and a right offset
			// of 0 instead of 112 and -112.
			dateLabel.SetAnchor(commentLabel.gameObject,0.0f,224,0.0f,-58,1.0f,0,0.0f,-38);
			commentBaloon.flip = UIBasicSprite.Flip.Horizontally;
		}
		
		///直撃つぶやきのコメントをその他の位置に変更
		void SetOtherDirectCommentPos()
		{
			avatarButton.transform.localPosition = new Vector3(212f,-121f,0f);
			newIcon.transform.localPosition = new Vector3(-230f,-27f,0f);
			nameLabel.transform.localPosition = new Vector3(-270f,-80f,0f);
			commentBaloon.transform.localPosition = new Vector3(-290f,-103f,0f);
			commentLabel.transform.localPosition = new Vector3(-270f,-140f,0f);
			menuButton.transform.localPosition = new Vector3(110f,-80f,0f);
			dateLabel.SetAnchor(commentLabel.gameObject,0.0f,224,0.0f,-58,1.0f,0,0.0f,-38);
			commentBaloon.flip = UIBasicSprite.Flip.Nothing;
		}


		///Avatarボタンが押された時コメント者のプロフィール情報の呼び出し
		public void AvatarButtonOnClick()
		{
			// Real users open a profile popup that is reparented under the note UI root. NPCs get
			// an OK/Cancel popup whose OK runs FadeIn; its callback sets the garden boot mode to
			// Mikeo before loading the Garden scene.
			if (commentData.user_data.npc_flag == 0)
			{
				ProfileAvatar popup = ProfileAvatar.Show(commentData.user_id, 50, -4f);
				popup.transform.parent = nPS.nCS.noteUIRoot.transform;
			}
			else
			{
				Common.Popup pop = Common.Popup.Show(commentData.user_data.name + NoteDefine.TEXT_VISIT_NPC_ISLAND, Common.PopupType.OK_Cancel, 100, -5f);
				pop.OnClickOk += delegate()
				{
					LoadingManager.Instance.FadeIn(delegate
					{
						StaticManager.gardenBoot = BootMode.Mikeo;
					    CLifeSceneManager.LoadScene("Garden");
                    }
                    );
                };
			}

		}


		///返信ボタンを押された時の処理
		public void ReplyButtonOnClick()
		{
			// savedComment is set before the call, so it refers to this row when
			// ReplyCommentButtonOnClick runs.
			nPS.nCS.savedComment = this;
			nPS.nCS.ReplyCommentButtonOnClick();
		}


		///コメントそれぞれのサブメニューを開く
		public void MenuButtonOnClick()
		{
			Debug.Log("MenuButtonOnClick");
			nPS.nCS.savedComment = this;

			// The parent note is saved only in the timeline view; in other views savedTimelineNote
			// keeps its previous value.
			if(nPS.nCS.noteStatus == NoteStatus.Timeline)
			{
				nPS.nCS.savedTimelineNote = nPS;
			}

			// self_flag picks the own-comment or other-comment popup; any other value opens
			// neither.
			switch(commentData.user_data.self_flag)
			{
			case 0:
				nPS.nCS.otherCommentPopupPanel.SetActive(true);
				break;
				
			case 1:
				nPS.nCS.myCommentPopupPanel.SetActive(true);
				break;
				
			}
		}
	}

}
