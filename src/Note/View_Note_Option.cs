/*
 * Drives a settings screen with three pages held as widgets: a top menu, a bulk visibility page
 * and a posting-permission page. Init must run first, since it looks up the widgets and wires
 * every button before the switch sprites are painted. A bulk visibility choice stores a code from
 * 1 to 4 in num_accessType, asks for confirmation in a popup, then sends a batch request whose
 * reply message is built from that same code. Permission toggles write the shared NoteOptionData
 * at once and send it, then either repaint the two-button switch on success or restore the flag
 * from the current sprite on failure.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Data;

namespace Note
{
	public class View_Note_Option : ViewBase
	{
		/// <summary>
		/// Shared option record; the permission handlers change its flags before the request is
		/// sent and roll them back when the request fails.
		/// </summary>
		NoteOptionData	optionData;

		UIWidget		top;
		UIWidget		accessType;
		UIWidget		permit;

		UILabel			headerLabel;

		/// <summary>
		/// Index i is wired to the handler that sends access code i+1, so button 0 sends 1 and
		/// button 3 sends 4.
		/// </summary>
		List<UIButton>	accessTypeButton;
		/// <summary>
		/// Each permit list holds the on button at index 0 and the off button at index 1;
		/// SetButtonSprite and the rollback in UpdateNoteOptionDone rely on that order.
		/// </summary>
		List<UIButton>	greetingPermitButton;
		List<UIButton>	commentPermitButton;

		/// <summary>
		/// Last chosen bulk access code, 1 to 4; CautionText and DidChangeAccessType read it, so it
		/// must be set before either runs.
		/// </summary>
		uint			num_accessType;

		public void Init(NoteOptionData data)
		{
			optionData		= data;
			top				= GetScript<UIWidget>("TopWidget");

			accessType		= GetScript<UIWidget>("AccessTypeWidget");
			permit			= GetScript<UIWidget>("PermitWidget");
			top.gameObject.SetActive( true );
			headerLabel		= GetScript<UILabel>("HeaderLabel");

			SetButtonDelegate();
			SetButtonSprite(greetingPermitButton, data.allow_note_post_flag);
			SetButtonSprite(commentPermitButton, data.allow_comment_post_flag);

			// Turns the shared modal off so the screen takes taps; the send handlers switch it on
			// while a request is pending.
			Note_Panel_Object.SharedInstance.modal.IsEnable = false;
		}

		void SetButtonDelegate()
		{
			EventDelegate.Add(GetScript<UIButton>("ToAccessTypeButton").onClick, OnClickToAccessType);
			EventDelegate.Add(GetScript<UIButton>("ToPermitButton").onClick, OnClickToPermit);

			EventDelegate.Add(GetScript<UIButton>("BackButton").onClick, OnClickBack);
			EventDelegate.Add(GetScript<UIButton>("ExitButton").onClick, OnClickExit);

			accessTypeButton	= new List<UIButton>();//順番が大事
			for(int i=0; i < 4; i++)
			{
				accessTypeButton.Add(GetScript<UIButton>("AccessTypeButton"+i.ToString()));
			}
			EventDelegate.Add(accessTypeButton[0].onClick, OnClickAllSquare);
			EventDelegate.Add(accessTypeButton[1].onClick, OnClickAll);
			EventDelegate.Add(accessTypeButton[2].onClick, OnClickFriend);
			EventDelegate.Add(accessTypeButton[3].onClick, OnClickPrivate);

			greetingPermitButton	= new List<UIButton>();
			greetingPermitButton.Add( GetScript<UIButton>("GreetingOnButton") );
			greetingPermitButton.Add( GetScript<UIButton>("GreetingOffButton") );

			commentPermitButton	= new List<UIButton>();
			commentPermitButton.Add( GetScript<UIButton>("CommentOnButton") );
			commentPermitButton.Add( GetScript<UIButton>("CommentOffButton") );

			EventDelegate.Add(greetingPermitButton[0].onClick, OnClickGreetingPermitOn);
			EventDelegate.Add(greetingPermitButton[1].onClick, OnClickGreetingPermitOff);
			EventDelegate.Add(commentPermitButton[0].onClick, OnClickCommentPermitOn);
			EventDelegate.Add(commentPermitButton[1].onClick, OnClickCommentPermitOff);
		}

		void OnClickBack()
		{
			// On a sub-page, Back returns to the top menu and resets the header; on the top menu
			// it destroys this view.
			if(accessType.gameObject.activeSelf || permit.gameObject.activeSelf)
			{
				top.gameObject.SetActive( true );
				accessType.gameObject.SetActive( false );
				permit.gameObject.SetActive( false );
				headerLabel.text = "つぶやきノートの各設定";
			}
			else
			{
				GameObject.Destroy(gameObject);
			}
		}
		void OnClickExit()
		{
			// Stops every coroutine on the request helper before fading out and loading the top
			// scene.
			Note_RequestHelper.SharedInstance.StopAllCoroutines();
			LoadingManager.Instance.FadeIn(() => {
				CLifeSceneManager.LoadTopScene();
			});
		}

		void OnClickToAccessType()
		{
			top.gameObject.SetActive( false );
			accessType.gameObject.SetActive( true );
			headerLabel.text = "公開範囲一括変更";
		}
		void OnClickToPermit()
		{
			top.gameObject.SetActive( false );
			permit.gameObject.SetActive( true );
			headerLabel.text = "許可設定";
		}

/////ここにポップアップ
		void OnClickAllSquare()
		{
			// Set before CautionText, which reads it to build the confirmation text; for example
			// 3u makes the popup name the friends-only range. Cancel sends nothing.
			num_accessType	= 1u;
			var popup	= Popup.Show(
				CautionText(),
				PopupType.OK_Cancel,
				100, -5
			);

			// Reparents the popup under the shared popup panel and resets scale and position to
			// sit at that panel's origin.
			popup.transform.parent	= Note_Panel_Object.SharedInstance.popupPanel.transform;
			popup.transform.localScale		= Vector3.one;
			popup.transform.localPosition	= Vector3.zero;

			popup.OnClickOk += () => {
				Note_Panel_Object.SharedInstance.modal.IsEnable = true;
				Note_RequestHelper.SharedInstance.SendNoteBatchUpdateExecute(1u, UpdateNoteAccessTypeDone);
			};
		}

		void OnClickAll()
		{
			// Same flow as OnClickAllSquare with code 2; the two handlers below use 3 and 4.
			num_accessType	= 2u;
			var popup	= Popup.Show(
				CautionText(),
				PopupType.OK_Cancel,
				100, -5
			);

			popup.transform.parent	= Note_Panel_Object.SharedInstance.popupPanel.transform;
			popup.transform.localScale		= Vector3.one;
			popup.transform.localPosition	= Vector3.zero;

			popup.OnClickOk += () => {
				Note_Panel_Object.SharedInstance.modal.IsEnable = true;
				Note_RequestHelper.SharedInstance.SendNoteBatchUpdateExecute(2u, UpdateNoteAccessTypeDone);
			};
		}

		void OnClickFriend()
		{
			num_accessType	= 3u;
			var popup	= Popup.Show(
				CautionText(),
				PopupType.OK_Cancel,
				100, -5
			);

			popup.transform.parent	= Note_Panel_Object.SharedInstance.popupPanel.transform;
			popup.transform.localScale		= Vector3.one;
			popup.transform.localPosition	= Vector3.zero;

			popup.OnClickOk += () => {
				Note_Panel_Object.SharedInstance.modal.IsEnable = true;
				Note_RequestHelper.SharedInstance.SendNoteBatchUpdateExecute(3u, UpdateNoteAccessTypeDone);
			};
		}

		void OnClickPrivate()
		{
			num_accessType	= 4u;
			var popup	= Popup.Show(
				CautionText(),
				PopupType.OK_Cancel,
				100, -5
			);

			popup.transform.parent	= Note_Panel_Object.SharedInstance.popupPanel.transform;
			popup.transform.localScale		= Vector3.one;
			popup.transform.localPosition	= Vector3.zero;

			popup.OnClickOk += () => {
				Note_Panel_Object.SharedInstance.modal.IsEnable = true;
				Note_RequestHelper.SharedInstance.SendNoteBatchUpdateExecute(4u, UpdateNoteAccessTypeDone);
			};
		}

		void OnClickGreetingPermitOn()
		{
			// The flag is written before the request and also passed as the value to paint once
			// the reply succeeds.
			optionData.allow_note_post_flag = NoteDefine.TRUE;
			Note_Panel_Object.SharedInstance.modal.IsEnable = true;
			Note_RequestHelper.SharedInstance.SendNoteUserOptionUpdateExecute(optionData, UpdateNoteOptionDone, greetingPermitButton, optionData.allow_note_post_flag);
		}

		void OnClickGreetingPermitOff()
		{
			optionData.allow_note_post_flag = NoteDefine.FALSE;
			Note_Panel_Object.SharedInstance.modal.IsEnable = true;
			Note_RequestHelper.SharedInstance.SendNoteUserOptionUpdateExecute(optionData, UpdateNoteOptionDone, greetingPermitButton, optionData.allow_note_post_flag);
		}

		void OnClickCommentPermitOn()
		{
			optionData.allow_comment_post_flag = NoteDefine.TRUE;
			Note_Panel_Object.SharedInstance.modal.IsEnable = true;
			Note_RequestHelper.SharedInstance.SendNoteUserOptionUpdateExecute(optionData, UpdateNoteOptionDone, commentPermitButton, optionData.allow_comment_post_flag);
		}

		void OnClickCommentPermitOff()
		{
			optionData.allow_comment_post_flag = NoteDefine.FALSE;
			Note_Panel_Object.SharedInstance.modal.IsEnable = true;
			Note_RequestHelper.SharedInstance.SendNoteUserOptionUpdateExecute(optionData, UpdateNoteOptionDone, commentPermitButton, optionData.allow_comment_post_flag);
		}

		void UpdateNoteOptionDone(NoteUserOptionUpdateExecuteReceive res, List<UIButton> button, uint permit)
		{
			if( res.result == StaticManager.WWW_STATUS_SUCCESS )
			{
				Note_Panel_Object.SharedInstance.modal.IsEnable = false;
				SetButtonSprite(button, permit);
			}
			else
			{
				// Sprites change only on success, so the on button's sprite still shows the last
				// confirmed state; switch_on01 means the flag was on.
				uint prev = button[0].normalSprite == "switch_on01" ? NoteDefine.TRUE : NoteDefine.FALSE;
				// Reference comparison picks the flag to restore; any list other than
				// greetingPermitButton is treated as the comment switch.
				if( button == greetingPermitButton ) optionData.allow_note_post_flag = prev;
				else optionData.allow_comment_post_flag = prev;
				Note_Panel_Object.SharedInstance.PopupMessage( res.message );
			}
		}

		void UpdateNoteAccessTypeDone(NoteBatchUpdateExecuteReceive res)
		{
			if( res.result == StaticManager.WWW_STATUS_SUCCESS )
			{
				DidChangeAccessType();
			}
			else
			{
				Note_Panel_Object.SharedInstance.PopupMessage( res.message );
			}
		}

		void SetButtonSprite(List<UIButton> button, uint on)
		{
			// Exactly one button of the pair gets an 01 sprite: for on, switch_on01 and
			// switch_off02; for any other value, switch_on02 and switch_off01.
			button[0].normalSprite		= on == NoteDefine.TRUE ? "switch_on01"		: "switch_on02";
			button[1].normalSprite		= on == NoteDefine.TRUE ? "switch_off02"	: "switch_off01";
		}

		#region 文章関係

		/// <summary>
		/// Codes outside 1 to 4 log an error and return an empty string, leaving a blank line in
		/// the caution and result texts.
		/// </summary>
		string SwitchText(uint type)
		{
			switch (type)
			{
				case 1:
					return "全体公開（広場にも公開）";
				case 2:
					return "全体公開（広場には公開しない）";
				case 3:
					return "友だちのみ公開";
				case 4:
					return "非公開";
				default:
					Debug.LogError("公開範囲が上記4つ以外になることはないはず");
					return string.Empty;
			}
		}

		string CautionText()
		{
			string accessType	= SwitchText(num_accessType);
			return "公開範囲の異なる全てのノートも\n" +
				accessType + "\n" +
				"に一括で変更されます。\n"+
				"※非公開ノートも変更されます。\n\n"+
				"本当によろしいですか？";
		}

		void DidChangeAccessType()
		{
			// Reads num_accessType when the reply arrives, so it names the range from the most
			// recently opened confirmation popup.
			string accessType	= SwitchText(num_accessType);
			Note_Panel_Object.SharedInstance.PopupMessage("公開範囲を全て\n" + accessType + "\nに変更しました。");
		}
		#endregion
	}
}
