/*
 * Lets the user switch the timeline between all, own and friends' posts. Each tab handler marks
 * the request helper as loading, blocks input, resets the request start to 0 and calls the
 * caller's refresh delegate before highlighting its tab and requesting that timeline with the
 * caller's didLoad callback and this popup's close method. Mode numbers 0, 1 and 2 map to the all,
 * self and friend tabs, and the first highlight comes from the helper's stored mode.
 */
using UnityEngine;
using System.Collections.Generic;
using Note;
using Data;

namespace Note
{
	public class View_Note_Popup_Timeline : ViewBase 
	{
		/// <summary>
		/// Supplied by the caller in Init and invoked on every tab tap before the new request is
		/// sent.
		/// </summary>
		System.Action				Refresh;

		UIButton					showAllButton;
		UIButton					showSelfButton;
		UIButton					showFriendButton;

		public void Init(System.Action<List<TimelineData>, uint> didLoad, System.Action refreshDelegate)
		{
			Refresh = refreshDelegate;

			EventDelegate.Add(GetScript<UIButton>("ExitButton").onClick, OnClickExit);

			showAllButton		= this.GetScript<UIButton>("ShowAll");
			showSelfButton		= this.GetScript<UIButton>("ShowSelf");
			showFriendButton	= this.GetScript<UIButton>("ShowFriend");

			//どのタブが選ばれているか
			SetButtonSprite(Note_RequestHelper.SharedInstance.selectedTimelineMode);

			EventDelegate showAll					= new EventDelegate(this,"OnClickShowAll"); 
			showAll.parameters[0].value				= didLoad;
			EventDelegate showSelf					= new EventDelegate(this,"OnClickShowSelf"); 
			showSelf.parameters[0].value			= didLoad;
			EventDelegate showFriend				= new EventDelegate(this,"OnClickShowFriend"); 
			showFriend.parameters[0].value			= didLoad;

			showAllButton.onClick.Add(showAll);
			showSelfButton.onClick.Add(showSelf);
			showFriendButton.onClick.Add(showFriend);
		}

		#region ClickEvent
		void OnClickShowAll(System.Action<List<TimelineData>, uint> didLoad)
		{
			Note_RequestHelper.SharedInstance.isLoading	= true;
			Note_Panel_Object.SharedInstance.modal.IsEnable = true;
			// Reset so the new request starts from 0 rather than from the value left by the
			// previous timeline.
			Note_RequestHelper.SharedInstance.timelineRequestFrom = 0;
			Refresh();
			SetButtonSprite(0);
			Note_RequestHelper.SharedInstance.RequestAllTimeline(didLoad, OnClickExit, null);
		}

		void OnClickShowSelf(System.Action<List<TimelineData>, uint> didLoad)
		{
			Note_RequestHelper.SharedInstance.isLoading = true;
			Note_Panel_Object.SharedInstance.modal.IsEnable = true;
			Note_RequestHelper.SharedInstance.timelineRequestFrom = 0;
			Refresh();
			SetButtonSprite(1);
			Note_RequestHelper.SharedInstance.RequestUserTimeline(didLoad, OnClickExit, null);
		}

		void OnClickShowFriend(System.Action<List<TimelineData>, uint> didLoad)
		{
			Note_RequestHelper.SharedInstance.isLoading = true;
			Note_Panel_Object.SharedInstance.modal.IsEnable = true;
			Note_RequestHelper.SharedInstance.timelineRequestFrom = 0;
			Refresh();
			SetButtonSprite(2);
			Note_RequestHelper.SharedInstance.RequestFriendTimeline(didLoad, OnClickExit, null);
		}
		#endregion

		#region Utility
		void OnClickExit()
		{
			GameObject.Destroy(gameObject);
		}

		//タップされたボタンを白く
		void SetButtonSprite(int mode)
		{
			// Only the tab whose number matches gets its on sprite; any other mode value turns all
			// three off.
			showAllButton.normalSprite		= mode == 0 ? NoteDefine.SPRITE_NAME_TIMELINE_ALL_ON		: NoteDefine.SPRITE_NAME_TIMELINE_ALL_OFF;
			showSelfButton.normalSprite		= mode == 1 ? NoteDefine.SPRITE_NAME_TIMELINE_SELF_ON	: NoteDefine.SPRITE_NAME_TIMELINE_SELF_OFF;
			showFriendButton.normalSprite	= mode == 2 ? NoteDefine.SPRITE_NAME_TIMELINE_FRIEND_ON	: NoteDefine.SPRITE_NAME_TIMELINE_FRIEND_OFF;
		}
		#endregion
	}
}
