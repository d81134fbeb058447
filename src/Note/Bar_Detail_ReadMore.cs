/*
 * Attaches a click handler from the caller to the child button named OpenButton.
 */
using UnityEngine;

namespace Note
{
	public class Bar_Detail_ReadMore : ViewBase {
		
		UIButton button;

		public void Init(EventDelegate onClick)
		{
			button = GetScript<UIButton>("OpenButton");
			button.onClick.Add(onClick);
		}
	}
}
