/*
 * Confirmation popup for a harvest purchase that shows a gem cost and star text, with a compact
 * layout when the star text is empty. Start plays fade and scale tweens to open it, and the detail
 * labels appear only once the background alpha tween finishes. Yes runs the caller's callback, and
 * both answers then reverse the tweens, with the popup destroyed when the reverse finishes.
 */
using UnityEngine;
using Common;
using System;

namespace Garden
{
	public class View_GardenHarvestPurchasePop : ViewBase
	{
		private Action m_didTapYes;
		
		public void Init(string gem, string star, Action didTapYes = null)
		{
			m_didTapYes = didTapYes;
			
			GetScript<UILabel>("label_cost").text = gem;
			GetScript<UILabel>("label_star").text = star;
			// An empty star string switches to the compact layout: a shorter background, a
			// different sprite, no star balance text, and the gem labels moved up.
			if (star == string.Empty)
			{
				GetScript<UISprite>("bg").height = 500;

				var sprite = GetScript<UISprite>("gemichi");
				sprite.spriteName = "img_gemichi_non";
				sprite.MakePixelPerfect();
				sprite.transform.localPosition = Vector3.up * 123f;

				GetScript<UILabel>("label_have_star").text = string.Empty;
				GetScript<UILabel>("label_have_gem").transform.localPosition = Vector3.down * 30f;
				GetScript<UILabel>("label_cost").transform.localPosition = Vector3.down * 82f;
			}
			

			EventDelegate.Add(GetScript<CommonButton>("ok").onClick, DidTapYes);
			EventDelegate.Add(GetScript<CommonButton>("cancel").onClick, DidTapNo);
		}
		
		private void DidTapYes()
		{
			// The yes callback runs before the close animation starts.
			if (m_didTapYes != null)
			{
				m_didTapYes();
			}
			PlayCloseEffect();
		}

		private void DidTapNo()
		{
			PlayCloseEffect();
		}

		private void PlayCloseEffect()
		{
			IsEnableButton = true;
			SetActiveDisp(false);
			
			// The open handler is swapped for the close handler, so the reverse tween's finish
			// destroys the popup instead of showing the details again.
			GetScript<TweenAlpha>("bg").RemoveOnFinished(m_delOpen);
			GetScript<TweenAlpha>("bg").onFinished.Add(m_delClose);
			
			GetScript<TweenAlpha>("fade").PlayReverse();
			GetScript<TweenAlpha>("bg").PlayReverse();
			GetScript<TweenScale>("bg").PlayReverse();
		}

		private void DidPlayCloseEffect()
		{
			Destroy(gameObject);
		}


		#region MonoBehaviourMethod
		EventDelegate m_delOpen;
		EventDelegate m_delClose;
		/// <summary>
		/// The delegates are cached so the open handler can be removed by instance, and the details
		/// stay hidden until the open tween finishes.
		/// </summary>
		void Awake()
		{
			m_delOpen = new EventDelegate(DidPlayOpenEffect);
			m_delClose = new EventDelegate(DidPlayCloseEffect);
			SetActiveDisp(false);
		}

		void Start()
		{
			GetScript<TweenAlpha>("bg").onFinished.Add(m_delOpen);
			GetScript<UISprite>("fade").gameObject.SetActive(true);
			GetScript<UISprite>("bg").gameObject.SetActive(true);
			GetScript<TweenAlpha>("fade").PlayForward();
			GetScript<TweenAlpha>("bg").PlayForward();
			GetScript<TweenScale>("bg").PlayForward();
		}

		private void DidPlayOpenEffect()
		{
			SetActiveDisp(true);
		}

		private void SetActiveDisp(bool bActive)
		{
			GetScript<UISprite>("gemichi").gameObject.SetActive(bActive);
			GetScript<UILabel>("label_have_gem").gameObject.SetActive(bActive);
			GetScript<UILabel>("label_cost").gameObject.SetActive(bActive);
			GetScript<UILabel>("label_have_star").gameObject.SetActive(bActive);
			GetScript<UILabel>("label_star").gameObject.SetActive(bActive);
		}

		#endregion
	}
}
