/*
 * The note on the detail page (and its preview): writer, date, category, text, attached image and
 * the agree button. WriteNoteData also lays out the comments (the latest two shown, the rest behind
 * the open column) and the columns; the agree button adds or cancels the user's agree.
 */
using UnityEngine;
using Data;

namespace NoteSquare
{
    /// <summary>
    /// Lays out one note on the detail page, or its preview before posting. WriteBase stores the
    /// note and the control script, and both public writers call it first. WriteNoteData then fills
    /// the comments from the control script's reusable comment objects and refreshes the column
    /// grid. The agree and menu buttons act through the control script rather than changing the
    /// note themselves.
    /// </summary>
    public class NoteSQDetailScript : MonoBehaviour
    {
        [System.NonSerialized]
        public NoteSQControlScript nSQCS;
        [System.NonSerialized]
        public NoteData noteData;
        /// <summary>
        /// Must be assigned before WriteNoteData runs, and nSQCS.commentList needs at least as many
        /// entries, because comment objects are taken from it by the same index.
        /// </summary>
        [System.NonSerialized]
        public CommentData[] commentList;

        public UIButton avatarButton;
        public UILabel nameLabel;
        public UILabel dateLabel;
        public UILabel categoryLabel;
        public UILabel noteLabel;
        public UIButton agreeButton;
        public UILabel agreeCountLabel;
        public UILabel commentCountLabel;
        public GameObject menuButton;
        public UI2DSprite coordinateSprite;

        public void WriteNoteData(NoteData nD, NoteSQControlScript nC)
        {
            // WriteBase must run first because it sets noteData and nSQCS, which every following
            // line reads.
            WriteBase(nD, nC);
            avatarButton.enabled = true;
            agreeButton.isEnabled = true;
            // An agree_flag of 1 means the user already agrees, matching AgreeButtonOnClick, which
            // cancels in that case.
            agreeButton.normalSprite = noteData.agree_flag == 1 ? "img_empathy02" : "img_empathy01";
            agreeCountLabel.text = "共感(" + noteData.agree_count + ")";
            commentCountLabel.text = "コメント(" + noteData.comment_count + ")";
            // The menu shows only on other users' notes, where self_flag is 0.
            menuButton.SetActive(noteData.user_data.self_flag == 0);
            if (string.IsNullOrEmpty(noteData.attached_image_url))
            {
                coordinateSprite.gameObject.SetActive(false);
            }
            else
            {
                nSQCS.StartCoroutine(nSQCS.NoteCoordinateTextureDownLoad(this));
            }

            NoteSQColumnGridScript grid = nSQCS.columnGridDetail;
            for (int i = 0; i < commentList.Length; i++)
            {
                NoteSQCommentPrefabScript comment = nSQCS.commentList[i];
                comment.transform.parent = grid.thisGrid.transform;
                comment.transform.localScale = Vector3.one;
                comment.WriteCommentData(commentList[i], this);
                // Only the last two comments stay visible: with 5 comments, indices 3 and 4 show;
                // with 1, the test is i >= -1, so it shows.
                comment.gameObject.SetActive(i >= commentList.Length - 2);
            }
            nSQCS.takeOutCount.comment = commentList.Length;
            // The open column appears only when some comments are hidden, that is, with more than
            // two.
            grid.commentOpenColumn.gameObject.SetActive(commentList.Length > 2);
            grid.commentOpenColumn.WriteOpenColumn(this);

            // Commenting is open only when the note allows comments and the hard limit is not
            // reached; otherwise the disabled form replaces the input form.
            bool open = noteData.comment_flag == 1 && noteData.hard_limit_flag == 0;
            nSQCS.commentInputForm.SetActive(open);
            nSQCS.disableInputForm.SetActive(!open);
            nSQCS.limitOverCommentColumn.gameObject.SetActive(noteData.hard_limit_flag == 1);
            SetColumns();
        }

        public void WritePreviewData(NoteData nD, NoteSQControlScript nC)
        {
            WriteBase(nD, nC);
            // Replaces the date WriteBase wrote with the current time, since a preview has not
            // been posted yet.
            dateLabel.text = Note.TimeStamp.TimeStampSet(Note.TimeStamp.UnixTimeStamp());
            avatarButton.normalSprite2D = nSQCS.myAvatarSpriteR;
            // Both buttons are off in a preview, because the note has no id to act on yet.
            avatarButton.enabled = false;
            agreeButton.isEnabled = false;
            menuButton.SetActive(false);
            coordinateSprite.gameObject.SetActive(false);
        }

        void WriteBase(NoteData nD, NoteSQControlScript nC)
        {
            noteData = nD;
            nSQCS = nC;
            nameLabel.text = noteData.user_data.name;
            dateLabel.text = Note.TimeStamp.TimeStampSet(noteData.created);
            categoryLabel.text = nSQCS.SetCategoryText(noteData.category_id);
            noteLabel.text = noteData.note_description;
        }

        /// <summary>Writes the agree and comment columns and shows those with a count.</summary>
        public void SetColumns()
        {
            NoteSQColumnGridScript grid = nSQCS.columnGridDetail;
            // The grid gets the control script before the columns are written.
            grid.nSQCS = nSQCS;
            grid.agreeColumn.WriteAgreeColumn(this);
            grid.commentColumn.WriteCommentColumn(this);
            // ColumnSet runs only after both columns hold their counts.
            grid.ColumnSet();
        }

        public void AgreeButtonOnClick()
        {
            // This only posts the request; agree_flag is not changed here.
            if (noteData.agree_flag == 1)
            {
                nSQCS.PostCancelAgree(noteData.note_type, noteData.note_id);
            }
            else
            {
                nSQCS.PostAddAgree(noteData.note_type, noteData.note_id);
            }
        }

        public void AvatarButtonOnClick()
        {
            Profile.ProfileAvatar profile = Profile.ProfileAvatar.Show(noteData.user_id, 50);
            profile.transform.parent = nSQCS.uiRoot.transform;
        }

        public void MenuButtonOnClick()
        {
            nSQCS.otherNotePopupPanel.SetActive(true);
        }
    }
}
