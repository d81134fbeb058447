/*
 * Shows the agree column and the comment column of the note detail only when the note's
 * agree_count or comment_count is above zero. It then lays out the grid again. commentOpenColumn
 * is not touched here.
 */
using UnityEngine;

namespace NoteSquare
{
    public class NoteSQColumnGridScript : MonoBehaviour
    {
        [System.NonSerialized]
        public NoteSQControlScript nSQCS;
        public UIWidget thisFrame;
        public UIGrid thisGrid;
        public NoteSQColumnScript agreeColumn;
        public NoteSQColumnScript commentColumn;
        public NoteSQColumnScript commentOpenColumn;

        public void ColumnSet()
        {
            if (nSQCS.noteDetail.noteData.agree_count > 0)
            {
                agreeColumn.gameObject.SetActive(true);
            }
            else
            {
                agreeColumn.gameObject.SetActive(false);
            }
            if (nSQCS.noteDetail.noteData.comment_count > 0)
            {
                commentColumn.gameObject.SetActive(true);
            }
            else
            {
                commentColumn.gameObject.SetActive(false);
            }
            // Lays out the grid again after the visibility changes above, so the remaining columns
            // take their new positions.
            thisGrid.Reposition();
        }
    }
}
