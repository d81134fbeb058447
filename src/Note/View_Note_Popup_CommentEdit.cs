/*
 * Offers edit, delete and cancel for one comment through two Init overloads: one for a note's
 * latest comment carried in NoteData, one for a separate CommentData. Each overload binds its
 * arguments into named delegates, so the click handlers receive either the note alone, with
 * commentData left null, or the note plus the comment. Edit opens the input view for a comment
 * update and closes this popup; delete asks for confirmation, then sends a delete request given
 * didDelete and this popup's close method.
 */
using UnityEngine;
using Data;

namespace Note
{
	public class View_Note_Popup_CommentEdit : ViewBase 
	{
		public void Init(NoteData data, System.Action<BaseReceive, bool> didUpdate, System.Action<BaseReceive, bool> didDelete)
		{
			Debug.Log("Init:LatestComment");

			// Parameter order must match OnClickEdit: update callback, delete callback, note, then
			// the optional comment, which is left unset here.
			EventDelegate editDel					= new EventDelegate(this,"OnClickEdit"); 
			editDel.parameters[0].value				= didUpdate;
			editDel.parameters[1].value				= didDelete;
			editDel.parameters[2].value				= data;
			EventDelegate deleteDel					= new EventDelegate(this,"OnClickDelete"); 
			deleteDel.parameters[0].value			= didDelete;
			deleteDel.parameters[1].value			= data;

			GetScript<UIButton>("EditButton").onClick.Add(editDel);
			GetScript<UIButton>("DeleteButton").onClick.Add(deleteDel);
			EventDelegate.Add(GetScript<UIButton>("CancelButton").onClick, OnClickCancel);
		}

		public void Init(NoteData noteData, CommentData commentData, System.Action<BaseReceive, bool> didUpdate, System.Action<BaseReceive, bool> didDelete)
		{
			Debug.Log("Init:Comment");

			EventDelegate editDel					= new EventDelegate(this,"OnClickEdit"); 
			editDel.parameters[0].value				= didUpdate;
			editDel.parameters[1].value				= didDelete;
			editDel.parameters[2].value				= noteData;
			editDel.parameters[3].value				= commentData;
			EventDelegate deleteDel					= new EventDelegate(this,"OnClickDelete"); 
			deleteDel.parameters[0].value			= didDelete;
			deleteDel.parameters[1].value			= noteData;
			deleteDel.parameters[2].value			= commentData;

			GetScript<UIButton>("EditButton").onClick.Add(editDel);
			GetScript<UIButton>("DeleteButton").onClick.Add(deleteDel);
			EventDelegate.Add(GetScript<UIButton>("CancelButton").onClick, OnClickCancel);
		}


		#region ClickEvent
		void OnClickEdit(System.Action<BaseReceive, bool> didUpdate, System.Action<BaseReceive, bool> didDelete, NoteData noteData, CommentData commentData = null)
		{
			string path		= @"Prefabs/Note/View_Note_Input";
			GameObject	obj	= (GameObject)Instantiate(Resources.Load(path), Note_Panel_Object.SharedInstance.topPanel.transform  );

			obj.GetOrAddComponent<View_Note_Input>().InitCommentUpdate(didUpdate, didDelete, noteData, commentData);
			OnClickCancel();
		}

		void OnClickDelete(System.Action<BaseReceive, bool> didDelete, NoteData noteData, CommentData commentData = null)
		{
			Common.Popup popup	= Common.Popup.Show(
				"このコメントを削除します。\n削除すると元に戻せませんが\nよろしいですか？",
				Common.PopupType.OK_Cancel,
				100, -5
			);

			popup.OnClickOk += () => {
				Note_Panel_Object.SharedInstance.modal.IsEnable = true;
				var postdata	= new CommentPostData();
				// A null comment means the latest-comment case, so the request body is built from
				// the note; otherwise it comes from the comment with the note's type copied in.
				if(commentData == null)
				{
					postdata	= ConvertNoteData.FromLatestCommentToPost(noteData);
				}
				else
				{
					postdata	= ConvertNoteData.ToPost(commentData);
					postdata.note_type = noteData.note_type;
				}
				Note_RequestHelper.SharedInstance.CommentDeleteExecute(postdata, didDelete, OnClickCancel);
			};
		}

		void OnClickCancel()
		{
			GameObject.Destroy(gameObject);
		}
		#endregion
	}
}
