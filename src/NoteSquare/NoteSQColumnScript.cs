/*
 * Controls one column row of the note detail: the agree count, the comment count, or the button
 * that opens more comments. The Write methods store the detail script and fill the label or the
 * starting index. The agree click switches the control to its agree list. The open click reveals
 * hidden comments in batches, moving down the control's commentList and chaining each frame's top
 * anchor to the comment above it.
 */
using UnityEngine;

namespace NoteSquare
{
    public class NoteSQColumnScript : MonoBehaviour
    {
        [System.NonSerialized]
        public NoteSQDetailScript noteDetail;
        public UIWidget openFrame;
        public UISprite columnFrame;
        public UILabel columnLabel;
        public UIButton columnButton;
        public UIGrid columnGrid;
        [System.NonSerialized]
        public int count;

        public void WriteAgreeColumn(NoteSQDetailScript nP)
        {
            noteDetail = nP;
            // [u] is NGUI underline markup, so 5 agrees shows an underlined "5人が共感しています".
            columnLabel.text = "[u]" + noteDetail.noteData.agree_count.ToString() + "人が共感しています";
        }

        public void WriteCommentColumn(NoteSQDetailScript nP)
        {
            noteDetail = nP;
            columnLabel.text =  noteDetail.noteData.comment_count.ToString() + "件のコメントがあります";
        }

        public void WriteOpenColumn(NoteSQDetailScript nP)
        {
            noteDetail = nP;
            // count is the highest comment index the open button reveals first; with 20 comments
            // it starts at 17.
            count = noteDetail.commentList.Length - 3;
        }

        public void AgreeListOpenButtonOnClick()
        {
            noteDetail.nSQCS.nowStatus = NoteSQStatus.Agree;
            noteDetail.nSQCS.agreePanel.SetActive(true);
            noteDetail.nSQCS.agreeGrid.Reposition();
            for (int i = 0; i < noteDetail.nSQCS.agreeList.Count; i++)
            {
                // Each avatar button's pressed color is reset to white every time the agree list
                // is opened.
                noteDetail.nSQCS.agreeList[i].avatarButton.pressed = Color.white;
            }
        }

        public void CommentListOpenButtonOnCLick()
        {
            // Example with count 25: 25 − 11 is 14, so comments 25 down to 15 (11 of them) are
            // activated and count becomes 15. The next click shows 15 down to 5 and sets count to
            // 5. Then the else branch shows 5 down to 0.
            if (count - 11 > 0)
            {
                Debug.Log("commentListOpen");
                // Anchors the lowest comment of this batch under the comment above it before the
                // batch is activated.
                noteDetail.nSQCS.commentList[count].commentFrame.topAnchor.Set(
                    noteDetail.nSQCS.commentList[count - 1].transform, 0f, 0);
                for (int i = count; i > count - 11; i--)
                {
                    noteDetail.nSQCS.commentList[i].gameObject.SetActive(true);
                }
                noteDetail.nSQCS.commentList[count].commentFrame.ResetAndUpdateAnchors();
                // count moves down 10 while the batch covered 11, so the comment at the new count
                // is both the top of this batch and the bottom of the next one.
                count = count - 10;
                // The topmost shown comment is anchored to this column, so the open button stays
                // directly above the shown comments.
                noteDetail.nSQCS.commentList[count].commentFrame.topAnchor.Set(
                    transform, 0f, 0);
                noteDetail.nSQCS.commentList[count].commentFrame.ResetAndUpdateAnchors();
                
            }
            else
            {
                Debug.Log("CommentListOpen");
                noteDetail.nSQCS.commentList[count].commentFrame.topAnchor.Set(
                    noteDetail.nSQCS.commentList[count- 1].transform, 0f, 0);
                for (int i = count; i >= 0; i--)
                {
                    noteDetail.nSQCS.commentList[i].gameObject.SetActive(true);
                }
                noteDetail.nSQCS.commentList[count].commentFrame.ResetAndUpdateAnchors();
                count = 0;
                // After the last batch, comment 0 is anchored under the comment column and this
                // button hides itself, because no comments remain hidden.
                noteDetail.nSQCS.commentList[count].commentFrame.topAnchor.Set(
                    noteDetail.nSQCS.columnGridDetail.commentColumn.transform, 0f, 0);
                noteDetail.nSQCS.commentList[count].commentFrame.ResetAndUpdateAnchors();
                this.gameObject.SetActive(false);
            }
        }
    }
}
