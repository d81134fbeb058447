/*
 * Builds the player's own note list screen. Init wires the timeline, greeting and notice tabs, the
 * timeline select button and the option button, highlights the tab stored in the scene parameter,
 * then starts the request helper coroutine. Every tab click follows the same path: it is ignored
 * while the shared isLoading flag is set, otherwise it sets that flag, shows the white modal and
 * the modal, locks input, clears the list, resets paging to the first page and fires a request.
 * The results come back through a callback. The option button fetches the user's note options and
 * opens the option popup from them.
 */
using UnityEngine;
using Note;

/////////////////////////////////////////////
///
/// ノート一覧画面
///
/////////////////////////////////////////////
namespace Note
{
	public class View_Note_Top_Self : View_Note_Top_Base
	{
		public View_Note_Top_Self ()
		{
		}
		
		/// <summary>
		/// Registers handlers with EventDelegate.Add, so it is meant to run once per instance,
		/// after InitCommonObject.
		/// </summary>
		public void Init()
		{
			InitCommonObject();
			
			// TabList生成
			timelineTab = new UIButton[ 3 ]{
				(this.GetScript<UIButton>("TimelineTab")),
				(this.GetScript<UIButton>("GreetingTab")),
				(this.GetScript<UIButton>("NoticeTab")),
			};
			// Array index 0, 1 and 2 follow the order TimelineTab, GreetingTab, NoticeTab used
			// when the array was built above.
			EventDelegate.Add( timelineTab[0].onClick, OnClickTimelineTab );
			EventDelegate.Add( timelineTab[1].onClick, OnClickGreetingTab );
			EventDelegate.Add( timelineTab[2].onClick, OnClickNoticeTab );
			
			// TabSprite設定
			TabSpriteSet((int)ToNoteSceneParam.data.Tab);
			
			// アコーディオンタブイベント登録
			EventDelegate.Add( timelineSelectButton.onClick,       OnClickTlSelect );
			EventDelegate.Add( noteOptionButton.onClick, OnClickNoteOption );
			
			StartCoroutine(InitRequestHelper());
		}
		
		private void OnClickTimelineTab()
		{
			// isLoading is set to true before each request, so further tab taps do nothing until
			// it is cleared again.
			if( Note_RequestHelper.SharedInstance.isLoading == false )
			{
				Note_Panel_Object.SharedInstance.tlWhiteModal.gameObject.SetActive( true );
				Note_RequestHelper.SharedInstance.isLoading = true;
				DestroyListItem();
				Note_Panel_Object.SharedInstance.modal.IsEnable = true;
				LockInputManager.SharedInstance.IsLock = true;
				// Sprite numbers are 0 for timeline, 1 for greeting and 6 for notice, so they do
				// not match the button array indices.
				TabSpriteSet(0);
				// from = 0 together with reloadFlag asks for the first page and a fresh list
				// rather than an appended page.
				Note_RequestHelper.SharedInstance.timelineRequestFrom = 0;
				Note_RequestHelper.SharedInstance.reloadFlag = true;
				// Resetting selectedTimeline to 0 makes TimelineRequestSwitch fetch the default
				// timeline, not one picked earlier in the select popup.
				Note_RequestHelper.SharedInstance.selectedTimeline = 0;
				TimelineRequestSwitch();
			}
		}
		
		private void OnClickGreetingTab()
		{
			if( Note_RequestHelper.SharedInstance.isLoading == false )
			{
				Note_Panel_Object.SharedInstance.tlWhiteModal.gameObject.SetActive( true );
				Note_RequestHelper.SharedInstance.isLoading = true;
				DestroyListItem();
				// Greeting and notice hide postingNote, while the timeline tab leaves it as it
				// was.
				postingNote.gameObject.SetActive(false);
				Note_Panel_Object.SharedInstance.modal.IsEnable = true;
				LockInputManager.SharedInstance.IsLock = true;
				TabSpriteSet(1);
				Note_RequestHelper.SharedInstance.timelineRequestFrom = 0;
				Note_RequestHelper.SharedInstance.reloadFlag = true;
				Note_RequestHelper.SharedInstance.RequestGreetingTimeline( RequestTimelineDone,
					null, null );
			}
		}
		
		private void OnClickNoticeTab()
		{
			if( Note_RequestHelper.SharedInstance.isLoading == false )
			{
				Note_Panel_Object.SharedInstance.tlWhiteModal.gameObject.SetActive( true );
				Note_RequestHelper.SharedInstance.isLoading = true;
				DestroyListItem();
				postingNote.gameObject.SetActive(false);
				Note_Panel_Object.SharedInstance.modal.IsEnable = true;
				LockInputManager.SharedInstance.IsLock = true;
				TabSpriteSet(6);
				Note_RequestHelper.SharedInstance.timelineRequestFrom = 0;
				Note_RequestHelper.SharedInstance.reloadFlag = true;
				// Notice results go to NoticeSet instead of RequestTimelineDone, because this tab
				// fills the list from action history.
				Note_RequestHelper.SharedInstance.RequestActionHistoryList ( NoticeSet, null, null );
			}
		}

		private void RequestNoteUserOptionDone( Data.NoteGetUserOptionReceive res )
		{
			// On success the option popup is created under topPanel and filled with the returned
			// data; on any other status the server message is shown instead.
			if( res.result == Common.StaticManager.WWW_STATUS_SUCCESS ) {
	  			GameObject popup = (GameObject)Instantiate( Resources.Load ("Prefabs/Note/View_Note_Option"),
	      			Note_Panel_Object.SharedInstance.topPanel.transform );
				popup.GetComponent< View_Note_Option >().Init( res.note_option_data );
			} else {
				Note_Panel_Object.SharedInstance.PopupMessage( res.message );
			}
		}
		
		/// <summary>
		/// The popup receives RequestTimelineDone and DestroyListItem, so it can clear the list and
		/// reload it after a choice is made.
		/// </summary>
		private void OnClickTlSelect()
		{
			GameObject popup = (GameObject)Instantiate( Resources.Load ("Prefabs/Note/View_Note_Popup_Timeline"),
			                                           Note_Panel_Object.SharedInstance.popupPanel.transform );
			popup.GetComponent< View_Note_Popup_Timeline >().Init(RequestTimelineDone, DestroyListItem);
		}
		
		private void OnClickNoteOption()
		{
            // The modal is turned on before the request and is not turned off in this method.
            Note_Panel_Object.SharedInstance.modal.IsEnable = true;
	  		Note_RequestHelper.SharedInstance.RequestNoteUserOption( RequestNoteUserOptionDone );
		}
	}
}
