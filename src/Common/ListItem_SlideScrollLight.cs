using System;

namespace Common
{
	/// <summary>
	/// A light under a slide show standing for one page; a tap goes to that page.
	/// </summary>
	public class ListItem_SlideScrollLight : ViewBase
	{
		int m_index;
		Action<int> m_didTap;

		public void Init(int index, Action<int> didTap)
		{
			m_index = index;
			m_didTap = didTap;
			EventDelegate.Add(GetComponent<UIButton>().onClick, DidTap);
		}

		void DidTap()
		{
			m_didTap(m_index);
		}
	}
}
