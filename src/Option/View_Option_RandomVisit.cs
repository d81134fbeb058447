/*
 * Shows two on/off option pairs, "Permit" and "Same", loads their values from the server and posts
 * them back whenever the user changes one. CreateView stores the back callback, starts the fetch
 * and wires the toggles. A successful response is kept in savedUserData, pushed into the toggles
 * while isApplyingSavedData is set, and reveals the panel that Awake hid. Each later change copies
 * both On-toggle states into savedUserData and posts the full option set. Change handling depends
 * on savedUserData, which only a successful fetch sets.
 */
using UnityEngine;
using System;

using Common;
using Data;

namespace Option
{
	public class View_Option_RandomVisit : ViewBase,  IViewOption
	{
		/// <summary>
		/// Each name is the path prefix of a child pair "&lt;name&gt;/OnToggle" and
		/// "&lt;name&gt;/OffToggle". InitToggle and DidChangeUserProfile both iterate this array,
		/// and the switch in DidChangeUserProfile maps each name to one UserData field.
		/// </summary>
		private static readonly string[] TOGGLE_ROOT_NAMES = {"Permit", "Same"};
		
		GameObject	randomVisitTopPanel;
		
		UserData savedUserData;
		
		/// <summary>
		/// True only while fetched values are being written into the toggles, so the onChange
		/// events this raises do not post an update back to the server.
		/// </summary>
		bool isApplyingSavedData;
		
		Action m_didTapBack;
		
		public void CreateView( Action didBack )
		{
			m_didTapBack = didBack;
			
			// The fetch is asynchronous, so the toggles are wired below before any response
			// arrives.
			RequestUserOptionInfo(0);
			
			OptionMenuHelper.SharedInstance.SyncVolumeSE();
			
			EventDelegate.Add( GetScript<CommonButton>( "BackButton" ).onClick, DidTapBack);
			EventDelegate.Add( GetScript<CommonButton>( "ExitButton" ).onClick, DidTapClose);
			
			//初期化
			InitToggle();
		}
		
		public void DidTapClose()
		{
			SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn( () => {
				CLifeSceneManager.LoadTopScene();
			} );
			
			Dispose();
		}
		
		public void DidTapBack()
		{
			// The back callback is optional, but the view is disposed either way.
			if( m_didTapBack != null )
			{
				m_didTapBack();
			}
		
			Dispose();
		}
		
		//ユーザプロフィールリクエスト
		void RequestUserOptionInfo(int step)
		{
			UserGetSend sendPost = new UserGetSend();
			sendPost.user_id = StaticManager.userID;
			
			WWWClient client = new WWWClient(this, StaticManager.URL_USER_GET);
			client.AddData("crypt", WWWEncryption.EncryptWWW(sendPost));
			
			client.OnDone = GetPushNoticeOptionProfile;
			// On a transport error the loading flag is cleared only after OK is pressed;
			// OnDisposed also clears it.
			client.OnFail = (wwwError) => {
				Popup popup = Popup.Show("エラー\n"+wwwError.error, PopupType.OK, 100, -5f);
				popup.OnClickOk += () => {
					OptionMenuHelper.SharedInstance.IsLoading = false;
				};
			};
			client.OnDisposed = () => {
				OptionMenuHelper.SharedInstance.IsLoading = false;
			};
			
			// This is set before Request so the loading state covers the whole round trip.
			OptionMenuHelper.SharedInstance.IsLoading = true;
			
			client.Request();
		}
		
		//ユーザプロフィール更新
		void GetPushNoticeOptionProfile(WWW www)
		{
			UserGetReceive receivePost = WWWEncryption.DecryptWWW<UserGetReceive>(www.text); 
			
			if(receivePost.result == StaticManager.WWW_STATUS_SUCCESS)
			{
				//保存しておく
				savedUserData = receivePost.user_data;
				
				//ボタン反映
				isApplyingSavedData = true;
				// Permit follows allow_random_visit_flag and Same follows prefer_close_start_flag.
				// The flag set just above makes DidChangeUserProfile ignore the change events this
				// causes.
				SwitchToggle("Permit", savedUserData.allow_random_visit_flag);
				SwitchToggle("Same", savedUserData.prefer_close_start_flag);
				isApplyingSavedData = false;
				randomVisitTopPanel.SetActive(true);
			}
			else
			{
				OptionMenuHelper.SharedInstance.IsLoading = false;
				Popup.Show( receivePost.message, PopupType.OK, 100, -5f );
				Debug.Log("Error:"+receivePost.message);
			}
			
			// Cleared on both paths, so the clear in the else branch is repeated here.
			OptionMenuHelper.SharedInstance.IsLoading = false; //ローディング終了
		}
		
		void SendProfileOptionUpdateExecute()
		{
			UserOptionUpdateExecuteSendProfile post = new UserOptionUpdateExecuteSendProfile();
			
			// The update resends every option field from savedUserData, not just the two on this
			// screen, so the other options go back with their last fetched values.
			post.update_list = new UpdateListUserOptionProfile();
			post.update_list.prefer_close_start_flag	= savedUserData.prefer_close_start_flag;

			post.update_list.birthday_open_type = savedUserData.birthday_open_type;
			post.update_list.allow_random_visit_flag = savedUserData.allow_random_visit_flag;
			post.update_list.pn_friend_request_flag = savedUserData.pn_friend_request_flag;
			post.update_list.pn_friend_accept_flag = savedUserData.pn_friend_accept_flag;
			post.update_list.pn_garden_water_flag = savedUserData.pn_garden_water_flag;
			post.update_list.seek_friend_flag = savedUserData.seek_friend_flag;
			
		
			WWWClient client = new WWWClient(this, StaticManager.URL_USER_OPTION_UPDATE_EXECUTE);
			client.AddData("crypt", WWWEncryption.EncryptWWW(post));
			
			client.OnDone = CheckProfileOptionUpdateExecute;
			// A transport failure only shows a popup, and savedUserData keeps the locally changed
			// values.
			client.OnFail = (wwwError) => {
				Popup popup = Popup.Show("エラー\n"+wwwError.error, PopupType.OK, 100, -5f);
				popup.OnClickOk += () => {
				};
			};
			client.OnDisposed = () => {
			};
		
			client.Request();
		}
		
		void CheckProfileOptionUpdateExecute(WWW www)
		{
			UserOptionUpdateExecuteReceive receivePost = WWWEncryption.DecryptWWW<UserOptionUpdateExecuteReceive>(www.text);
			
			if(receivePost.result == StaticManager.WWW_STATUS_SUCCESS)
			{
				Debug.Log("success");
			}
			else
			{
				Popup.Show( receivePost.message, PopupType.OK, 100, -5f );
				Debug.Log("Error:"+receivePost.message);
				// When the server rejects the update, a refetch resets savedUserData and the
				// toggles to the server's values.
				RequestUserOptionInfo(0);
			}
		}
				
		/// <summary>
		/// Only an exact 1 selects On. Any other value, for example 0 or 2, selects Off.
		/// </summary>
		void SwitchToggle( string rootName, uint onValue )
		{
			UIToggle onToggle  = GetScript<UIToggle>( rootName + "/OnToggle" );
			UIToggle offToggle = GetScript<UIToggle>( rootName + "/OffToggle" );
	
			onToggle.value = onValue == 1;
			offToggle.value = onValue != 1;
		}
		
		/// <summary>
		/// Both toggles of every pair report to the same handler, which rereads each On toggle
		/// rather than looking at which toggle fired.
		/// </summary>
		void InitToggle()
		{
			foreach( var rootName in TOGGLE_ROOT_NAMES )
			{
				UIToggle onToggle  = GetScript<UIToggle>( rootName + "/OnToggle" );
				UIToggle offToggle = GetScript<UIToggle>( rootName + "/OffToggle" );
				
				//ボタンイベント取得
				EventDelegate.Add(onToggle.onChange, DidChangeUserProfile );
				EventDelegate.Add(offToggle.onChange, DidChangeUserProfile );
			}
		}
		
		//オプション変更
		void DidChangeUserProfile()
		{
			if( isApplyingSavedData )
			{
				return;
			}
			
			foreach( var rootName in TOGGLE_ROOT_NAMES )
			{
				UIToggle onToggle = GetScript<UIToggle>( rootName + "/OnToggle" );
				switch (rootName)
				{
					case "Permit":
					// A checked On toggle stores 1u and an unchecked one stores 0u.
					savedUserData.allow_random_visit_flag = onToggle.value ? 1u : 0u;
					break;
					
					case "Same":
					savedUserData.prefer_close_start_flag = onToggle.value ? 1u : 0u;
					break;
				}
			}
			
			// One post is sent per handled onChange event.
			SendProfileOptionUpdateExecute();		
		}
		
		void Awake()
		{
			// The panel stays hidden until the first successful fetch fills the toggles.
			randomVisitTopPanel = GetScript<UIWidget>("RandomWidget").gameObject;
			randomVisitTopPanel.SetActive(false);
			
		}
		
	}
}
