/*
 * Builds a modal popup from a prefab with a header label and a scrollable body label. Create fixes
 * the order: look up children, set panel depths, fill text, then play the fade, alpha and scale
 * tweens forward. The fade tween's finish callback drives both ends of its life. The first finish
 * reveals the body and enables buttons. The finish after the close button reverses the tweens
 * raises OnClose and disposes the view.
 */
using UnityEngine;
using System;

namespace Common {
	public class View_TextWithHeaderPop : ViewBase
	{
		private UIScrollView m_scrollView;
		private TweenAlpha m_fadeAlpha;
		private TweenAlpha m_popupAlpha;
		private TweenScale m_popupScale;

		public event Action OnClose;

		private bool bOpen;

		public event Action OnFinishFadeIn;

		public static View_TextWithHeaderPop Create(string headerText, string mainText, int depth = 40)
		{
			var go = GameObjectEx.LoadAndCreateObject("Prefabs/Common/View_TextWithHeaderPop");
			var view = go.GetOrAddComponent<View_TextWithHeaderPop>();
			// InitInternal must run before SetDepth and SetText, since both use m_scrollView.
			view.InitInternal();
			view.SetDepth(depth);
			view.SetText(headerText, mainText);
			view.OpenPopup();
			return view;
		}

		private void InitInternal()
		{
			m_scrollView = this.GetScript<UIScrollView>("ScrollView");

			m_fadeAlpha = this.GetScript<TweenAlpha>("fade");
			EventDelegate.Add(m_fadeAlpha.onFinished, OnFinishedFadePopup);

			m_popupAlpha = this.GetScript<TweenAlpha>("bg");
			m_popupScale = this.GetScript<TweenScale>("bg");

			EventDelegate.Add(this.GetScript<UIButton>("close").onClick, ClosePopup);

			IsEnableButton = false;
		}

		private void SetText(string headerText, string mainText)
		{
			this.GetScript<UILabel>("HeaderLabel").text = headerText;
			this.GetScript<UILabel>("TextLabel").text = mainText;
			// The body stays hidden until OnFinishedFadePopup shows it after the fade-in.
			this.GetScript<UILabel>("TextLabel").gameObject.SetActive(false);
			m_scrollView.ResetPosition();
		}

		private void SetDepth(int depth)
		{
			// With the default depth of 40 the panels stack as 40, 41 for the background and 42
			// for the scroll view, which keeps the text above the background.
			this.GetComponent<UIPanel>().depth = depth;
			this.GetScript<UIPanel>("Panel").depth =  depth + 1;//popup_bg;
			m_scrollView.panel.depth = depth + 2;//popup;
		}

		private void OpenPopup()
		{
			gameObject.SetActive(true);
			m_fadeAlpha.PlayForward();
			m_popupAlpha.PlayForward();
			m_popupScale.PlayForward();
		}

		private void ClosePopup()
		{
			m_fadeAlpha.PlayReverse();
			m_popupAlpha.PlayReverse();
			m_popupScale.PlayReverse();
		}

		private void OnFinishedFadePopup()
		{
			// bOpen tells apart the two finishes of the same fade tween. It is false after the
			// forward play and true after the reverse play.
			if (!bOpen)
			{
				if (OnFinishFadeIn != null)
				{
					OnFinishFadeIn();
				}

				this.GetScript<UILabel>("TextLabel").gameObject.SetActive(true);
				IsEnableButton = true;
				bOpen = true;
			}
			else
			{
				if (OnClose != null) {
					OnClose();
				}
				Dispose();
			}
		}
	}
}
