/*
 * Lets the user adjust BGM and SE volume with sliders that take effect at once, but stores them
 * only on Save. CreateView reads the stored values from PlayerPrefs, defaulting to 1.0, seeds the
 * sliders and wires the controls. Slider changes update bgmVolumeFloat and seVolumeFloat and apply
 * them to the audio managers, and DidTapSave writes both to PlayerPrefs. DidTapBack reapplies the
 * stored values, so unsaved slider moves are undone on back; DidTapClose does not do this.
 */
using UnityEngine;
using System;

using Common;

namespace Option
{
	public class View_Option_Sound : ViewBase,  IViewOption
	{
		GameObject	soundOptionPanel;
		
		Action m_didTapBack;
		
		float	bgmVolumeFloat;	//BGM設定値
		float	seVolumeFloat;	//SE設定値
		
		/// <summary>
		/// CreateView, DidTapSave and DidTapBack share these keys; renaming one leaves the earlier
		/// saved value unread.
		/// </summary>
		static readonly string	bgmVolumePPKey	 = "BGMVolume";
		static readonly string	seVolumePPkey	 = "SEVolume";
		
		public void CreateView( Action didBack )
		{
			m_didTapBack = didBack;
			
			//ボリューム情報取得 未設定だった場合は1
			bgmVolumeFloat		= PlayerPrefs.GetFloat( bgmVolumePPKey, 1.0f );
			seVolumeFloat		= PlayerPrefs.GetFloat( seVolumePPkey, 1.0f );
			
			//初期値
			GetScript<UISlider>("Slider_BGM").value = bgmVolumeFloat;
			GetScript<UISlider>("Slider_SE").value = seVolumeFloat;
			Debug.Log("BGM:"+bgmVolumeFloat.ToString("F2")+" SE:"+seVolumeFloat.ToString("F2"));

			EventDelegate.Add(GetScript<CommonButton>("BackButton").onClick, DidTapBack);
			EventDelegate.Add(GetScript<CommonButton>("ExitButton").onClick, DidTapClose);
			EventDelegate.Add(GetScript<UISlider>("Slider_BGM").onChange, DidChangeValueBGM);
			EventDelegate.Add(GetScript<UISlider>("Slider_SE").onChange, DidChangeValueSE);
			EventDelegate.Add(GetScript<CommonButton>("SaveButton").onClick, DidTapSave);
			// The bar buttons store the value and move the slider. Applying it to the audio
			// managers is left to the slider change handlers.
			GetScript<SoundSliderButton>("Button_BGM").Init(DidTapBarBGM);
			GetScript<SoundSliderButton>("Button_SE").Init(DidTapBarSE);
			
			// soundOptionPanel is set in Awake, so Awake must have run before CreateView.
			this.soundOptionPanel.SetActive(true);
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
			if( m_didTapBack != null )
			{
				m_didTapBack();
			}
			
			// The stored values are reapplied here, so a slider move made without Save is
			// discarded.
			SingletonMonoBehaviour<BgmManager>.Instance.Volume = PlayerPrefs.GetFloat( bgmVolumePPKey, 1.0f );
			OptionMenuHelper.SharedInstance.SyncVolumeSE();
			SingletonMonoBehaviour<LoadingManager>.Instance.SetTutorialCloseSEVolume( PlayerPrefs.GetFloat( seVolumePPkey, 1.0f ) );
		
			Dispose();
		}
		
		void DidTapSave()
		{
			//保存しておく
			PlayerPrefs.SetFloat( seVolumePPkey, seVolumeFloat );
			PlayerPrefs.SetFloat( bgmVolumePPKey, bgmVolumeFloat );
			Popup.Show("保存しました。",PopupType.OK, 100, -5.0f);
		}
		
		void DidTapBarBGM(float changeVal)
		{
			bgmVolumeFloat = changeVal;
			
			GetScript<UISlider>("Slider_BGM").value = bgmVolumeFloat;
		}
		
		void DidTapBarSE(float changeVal)
		{
			seVolumeFloat = changeVal;
			
			GetScript<UISlider>("Slider_SE").value = seVolumeFloat;
		}
		
		void DidChangeValueBGM()
		{
			// 設定値を取得する
			bgmVolumeFloat		= GetScript<UISlider>("Slider_BGM").value;
			SingletonMonoBehaviour<BgmManager>.Instance.Volume = bgmVolumeFloat;
		}
		
		void DidChangeValueSE()
		{
			// 設定値を取得する
			seVolumeFloat		= GetScript<UISlider>("Slider_SE").value;
			// The SE volume is applied in two places, the option helper and the loading manager's
			// tutorial-close sound.
			OptionMenuHelper.SharedInstance.SetVolumeSE( seVolumeFloat );
			SingletonMonoBehaviour<LoadingManager>.Instance.SetTutorialCloseSEVolume(seVolumeFloat);
		}
		
		void Awake()
		{
			soundOptionPanel = GetScript<UIWidget>("SoundWidget").gameObject;
			
		}
		
	}
}
