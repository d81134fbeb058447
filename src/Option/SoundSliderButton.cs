using System;
using UnityEngine;

namespace Option
{
	/// <summary>
	/// The tap bar over a volume slider: a tap sets the volume to where along the bar it landed
	/// (0 at the left end, 1 at the right).
	/// </summary>
	public class SoundSliderButton : MonoBehaviour
	{
		Action<float> m_onTap;

		public void Init(Action<float> onTap)
		{
			m_onTap = onTap;
		}

		void OnClick()
		{
			UIWidget bar = GetComponent<UIWidget>();
			float left = transform.position.x - bar.width / 2f;
			if (m_onTap != null) m_onTap(Mathf.Clamp01((Input.mousePosition.x - left) / bar.width));
		}
	}
}
