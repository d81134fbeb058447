using System;
using UnityEngine;

namespace Common
{
	/// <summary>
	/// A popup: it fades in when it starts, fades out when closed, and raises Closed when gone.
	/// </summary>
	public class BasePopup : BaseBehaviour
	{
		private const float _FADE_DURATION = 0.2f;

		public event EventHandler Closed;

		public int Depth
		{
			set
			{
				foreach (UIPanel panel in gameObject.GetComponentsInChildrenAndMyself<UIPanel>())
				{
					panel.depth = value;
				}
			}
		}

		private void Start()
		{
			_Unity_Start();
			TweenAlpha fade = TweenAlpha.Begin(gameObject, _FADE_DURATION, 1f);
			fade.from = 0f;
			fade.SetOnFinished(_OnFinishedFadeIn);
		}

		protected virtual void _Unity_Start()
		{
			IsStart = true;
		}

		protected virtual void _OnFinishedFadeIn()
		{
		}

		public virtual void Close()
		{
			TweenAlpha.Begin(gameObject, _FADE_DURATION, 0f).SetOnFinished(() =>
			{
				Destroy(gameObject);
				if (Closed != null) Closed(this, EventArgs.Empty);
			});
		}
	}
}
