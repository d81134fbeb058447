/*
 * Turns pedometer measurement on or off through StepCountManager. Only the button that would
 * change the current state is enabled, based on IsPermanentEnable. That state is refreshed at
 * creation, after each tap, and whenever the manager raises DidCheckDevice. The view also
 * downloads a platform-specific illustration for iPhone or Android into SpritePanel; on other
 * platforms it shows the "Permit" widget instead. Dispose unsubscribes from the event and destroys
 * the downloaded sprite and its texture.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using Common;
using Valralix.StepCount;

namespace Option
{
	public class View_Option_StepCount : ViewBase, IViewOption
	{
		CommonButton m_onBtn;
		CommonButton m_offBtn;
		
		Action m_didTapBack;
		
		/// <summary>
		/// This view owns the sprite. DownloadSpriteProc creates it, and Dispose destroys it
		/// together with its texture.
		/// </summary>
		Sprite m_downloadSprite;
		
		public override void Dispose ()
		{
			// The manager may already be gone at dispose time, so it is checked before
			// unsubscribing.
			if (StepCountManager.SharedInstance != null) {
				StepCountManager.SharedInstance.DidCheckDevice -= DidCheckDevicePedometer;
			}
			
			if (m_downloadSprite != null) {
				Destroy (m_downloadSprite.texture);
				Destroy (m_downloadSprite);
				m_downloadSprite = null;
			}
			
			base.Dispose ();
		}
		
		public void CreateView( Action didBack = null )
		{
			m_didTapBack = didBack;
			
			//DidCheckDevicePedometerの画面表示も中でしているので表示用には作っていない
			StepCountManager.SharedInstance.DidCheckDevice += DidCheckDevicePedometer;
			
			//SE音量同期
			OptionMenuHelper.SharedInstance.SyncVolumeSE();
			
			m_onBtn  = GetScript<CommonButton>( "OnButton" );
			m_offBtn = GetScript<CommonButton>( "OffButton" );
			
			// For example, when IsPermanentEnable is true, On is disabled and Off is enabled.
			m_onBtn.isEnabled = !StepCountManager.SharedInstance.IsPermanentEnable;
			m_offBtn.isEnabled = StepCountManager.SharedInstance.IsPermanentEnable;
			
			// Permit is visible only on iPhone here, but it is activated again below on platforms
			// with no image.
			GetScript<UIWidget>("Permit").gameObject.SetActive(Application.platform == RuntimePlatform.IPhonePlayer );

			string dl_url = StaticManager.dlServerURL + "image/setting/";
			if( Application.platform == RuntimePlatform.IPhonePlayer )
			{
				dl_url += "setting01.png";
			}
			else if( Application.platform == RuntimePlatform.Android)
			{
				dl_url += "setting02.png";
			}
			else
			{
				// An empty URL marks "no image", which skips the download.
				dl_url = string.Empty;
			}
			
			if(string.IsNullOrEmpty(dl_url) == false)
			{
				DownloadSprite( dl_url, spt => {
					this.GetScript<UI2DSprite>("SpritePanel").sprite2D = spt;
					this.GetScript<UI2DSprite>("SpritePanel").MakePixelPerfect();
				} );
			}
			else
			{
				//設定画面から
				GetScript<UIWidget>("Permit").gameObject.SetActive(true);
			}
			

			
			//ボタン初期位置帰る
			GetScript<UITable>("TableGrid").Reposition();
			
			SetButtonMsg ("BackButton", DidTapBack);
			SetButtonMsg ("ExitButton", DidTapClose);
			SetButtonMsg("OnButton", DidTapOn);
			SetButtonMsg("OffButton", DidTapOff);
		}
		
		/// <summary>
		/// Button states are taken from the manager's IsPermanentEnable.
		/// </summary>
		void DidCheckDevicePedometer( bool bEnable )
		{
			//押下不可にしておく
			m_onBtn.isEnabled = !StepCountManager.SharedInstance.IsPermanentEnable;
			m_offBtn.isEnabled = StepCountManager.SharedInstance.IsPermanentEnable;
		}
		
		public void DidTapClose()
		{
			LoadingManager.Instance.FadeIn( CLifeSceneManager.LoadTopScene );
			
			Dispose();
		}
		
		public void DidTapBack()
		{ 
			if( m_didTapBack != null )
			{
				m_didTapBack();
			}
			
			Dispose();
		}
		
		//オンボタンタップ
		void DidTapOn()
		{
			//端末のデバイスチェック
			if(StepCountManager.SharedInstance.IsEnableDevice == false)
			{
				// When the device pedometer is off, only the popup is shown and the measurement
				// state is left as is.
				Popup.Show("端末側の歩数計がOFFになっています。\n\n端末側の歩数計が有効でなければ\nこのアプリの歩数計は使えません。\n\n端末の設定状況をご確認下さい。", PopupType.OK, 100, -5);
				return;
			}
			
			//有効に(ルームじゃないので吸わせない)
			StepCountManager.SharedInstance.MeasurementStart();
			
			//押下不可にしておく
			m_onBtn.isEnabled = !StepCountManager.SharedInstance.IsPermanentEnable;
			m_offBtn.isEnabled = StepCountManager.SharedInstance.IsPermanentEnable;
		}
		
		//オフボタンタップ
		void DidTapOff()
		{
			Popup popup = Popup.Show("歩数計を[OFF]にすると\n歩数によるコインやイベント報酬が\n獲得できなくなります。\n\nよろしいですか？", PopupType.OK_Cancel, 100, -5);
			// Measurement stops only after confirmation; Cancel changes nothing.
			popup.OnClickOk += () =>  {
				//無効に(ルームじゃないので吸わせない)
				StepCountManager.SharedInstance.MeasurementStop();
				
				// This logs the button states before they are refreshed.
				Debug.Log("on="+m_onBtn.isEnabled+"/off="+m_offBtn.isEnabled);
				//押下不可にしておく
				m_onBtn.isEnabled = !StepCountManager.SharedInstance.IsPermanentEnable;
				m_offBtn.isEnabled = StepCountManager.SharedInstance.IsPermanentEnable;
			};	
		}
		
		void DownloadSprite(string url, Action<Sprite> didLoad)
		{
			StartCoroutine(DownloadSpriteProc(url, didLoad));
		}
		
		IEnumerator DownloadSpriteProc(string url, Action<Sprite> didLoad)
		{
			// The using block disposes the WWW when the coroutine ends, including through yield
			// break.
			using(WWW www = new WWW(url))
			{
				// The loop yields once per frame until the request finishes or reports an error.
				while(!www.isDone && string.IsNullOrEmpty(www.error))
				{
					yield return null;
				}
				
				// On a download error didLoad is never called, and pressing OK sends the user to
				// the Title scene.
				if(string.IsNullOrEmpty(www.error) == false)
				{
					Debug.LogError("[View_Option_StepCount] DownloadSprite Error!! : <WWW> url = " + www.url + "\n" + www.error);
					
					var popup = Popup.Show("エラーが発生しました。\nタイトル画面に戻ります。", PopupType.OK, 100, -5);
					popup.OnClickOk += () =>  {
						LoadingManager.Instance.FadeIn( () => {
							CLifeSceneManager.LoadScene("Title");
						} );
					};
					
					yield break;
				}
				
				
				Texture2D tex = www.texture;
				// The sprite covers the whole texture with a centred pivot.
				Sprite spt = Sprite.Create( tex,
					new Rect(0, 0, tex.width, tex.height),
					new Vector2(0.5f, 0.5f) );
				m_downloadSprite = spt;
				
				if( didLoad != null )
				{
					didLoad(spt);
				}
			}
		}

	}
	
}
