/*
 * Lets the user pick one of four visibility codes for a single post, writing the choice into the
 * given NotePostData and label, then closes itself.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Note
{
	public class View_Note_Popup_AccessType : ViewBase
	{
		NotePostData				targetPostData;
		UILabel						targetLabel;
		public void Init(NotePostData data, UILabel label)
		{
			targetPostData = data;
			targetLabel = label;
			SetButton();
			EventDelegate.Add(GetScript<UIButton>("ExitButton").onClick, OnClickExit);
		}

		void SetButton()
		{
			List<UIButton> buttons = new List<UIButton>();
			buttons.Add(GetScript<UIButton>("All_Square"));
			buttons.Add(GetScript<UIButton>("All"));
			buttons.Add(GetScript<UIButton>("Friend"));
			buttons.Add(GetScript<UIButton>("Private"));
			
			for(int i=0; i<buttons.Count; i++)
			{
				// Each button gets its own delegate bound by method name, with index i passed as
				// code i+1, so All_Square sends 1 and Private sends 4.
				EventDelegate del = new EventDelegate(this,"OnClickAccessType"); 
				del.parameters[0].value = (uint)(i+1);
				EventDelegate.Add(buttons[i].onClick, del);
			}
		}

		void OnClickAccessType(uint type)
		{
			targetPostData.access_type = type;
			targetLabel.text = Note_RequestHelper.SharedInstance.SetAccessTypeText(type);
			OnClickExit();
		}

		void OnClickExit()
		{
			GameObject.Destroy(gameObject);
		}
	}
}
