/*
 * Holds the ids for a note or comment report and, when Report is tapped, opens a report popup for
 * them, destroying this view once that popup is confirmed. The Init overload used sets the label
 * and chooses which handler Report runs.
 */
using UnityEngine;
using Report;

namespace Note
{
	public class View_Note_Popup_Report : ViewBase 
	{
		uint user_id;
		uint note_type;
		uint note_id;
		uint comment_id;

		public void Init(uint userId, uint type, uint noteId)
		{
			user_id = userId;
			note_type = type;
			note_id = noteId;

			GetScript<UILabel>("ReportLabel").text	= "ノートの申告";
			EventDelegate.Add(GetScript<UIButton>("ReportButton").onClick, OnClickReportNote);
			EventDelegate.Add(GetScript<UIButton>("CancelButton").onClick, OnClickCancel);
		}

		public void Init(uint userId, uint type, uint noteId, uint commentId)
		{
			user_id = userId;
			note_type = type;
			note_id = noteId;
			comment_id = commentId;

			GetScript<UILabel>("ReportLabel").text	= "コメントの申告";
			EventDelegate.Add(GetScript<UIButton>("ReportButton").onClick, OnClickReportComment);
			EventDelegate.Add(GetScript<UIButton>("CancelButton").onClick, OnClickCancel);
		}

		public void OnClickReportNote()
		{
			ReportPopup popup = ReportPopup.Show(user_id, TargetType.Note, note_type, note_id, 0,
				50, -5);
			popup.OnClickOk += () => {
				GameObject.Destroy(gameObject);
			};
		}

		public void OnClickReportComment()
		{
			ReportPopup popup = ReportPopup.Show(user_id, TargetType.Note, note_type, note_id, comment_id,
				50, -5);
			popup.OnClickOk += () => {
				GameObject.Destroy(gameObject);
			};


		}

		public void OnClickCancel()
		{
			GameObject.Destroy(gameObject);
		}
	}
}
