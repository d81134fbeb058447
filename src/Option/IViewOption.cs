using System;

namespace Option
{
	/// <summary>
	/// A settings screen opened from the Option menu; didBack runs when its back button returns to the menu.
	/// </summary>
	public interface IViewOption
	{
		void CreateView(Action didBack);
	}
}
