using UnityEngine;

namespace Note
{
	/// <summary>
	/// The agree and comment columns of NoteControlScript's note detail.
	/// </summary>
	public class ColumnGridScript : MonoBehaviour
	{
		public UIWidget thisFrame;
		public UIGrid thisGrid;
		public ColumnScript agreeColumn;
		public ColumnScript commentColumn;
		public ColumnScript commentOpenColumn;
	}

	/// <summary>
	/// One column of the note detail: the agree count, the comment count, or the button that shows older comments.
	/// </summary>
	public class ColumnScript : MonoBehaviour
	{
		[System.NonSerialized]
		public NotePrefabScript notePrefab;
		public UILabel columnLabel;
		public UIGrid columnGrid;
		[System.NonSerialized]
		public int count;

		public void WriteAgreeColumn(NotePrefabScript nP)
		{
			notePrefab = nP;
			columnLabel.text = "[u]" + notePrefab.noteData.agree_count.ToString() + "人が共感しています";
		}

		public void WriteCommentColumn(NotePrefabScript nP)
		{
			notePrefab = nP;
			columnLabel.text = notePrefab.noteData.comment_count.ToString() + "件のコメントがあります";
		}

		public void WriteOpenColumn(NotePrefabScript nP)
		{
			notePrefab = nP;
			count = notePrefab.commentList.Length - 3;
		}

		public void AgreeListOpenButtonOnClick()
		{
			notePrefab.nCS.noteStatus = NoteStatus.Agree;
			notePrefab.nCS.agreePanel.SetActive(true);
			notePrefab.nCS.agreeGrid.Reposition();
		}
	}
}
