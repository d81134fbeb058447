using System;
using UnityEngine;

namespace Common
{
	/// <summary>
	/// A popup of menu buttons (MenuPopupButton) in a column; a tap raises OnClickButton with the
	/// button's number in ButtonId, and the caller closes it.
	/// </summary>
	public class MenuPopup : BasePopup
	{
		private const string _PREFAB_PATH = "Prefabs/Common/MenuPopup";

		[SerializeField]
		private UIComponents _ui;

		[Serializable]
		private class UIComponents
		{
			public UIGrid grid;
			public CommonButton closeButton;
		}

		public event EventHandler OnClickButton;

		/// <summary>
		/// The close button was tapped: the popup closes without a choice.
		/// </summary>
		public event EventHandler OnClickCloseButton;

		public int ButtonId { get; private set; }

		private int _ButtonCount { get; set; }

		public static MenuPopup Show(Transform parent)
		{
			var prefab = Resources.Load<MenuPopup>(_PREFAB_PATH);
			var instance = Instantiate<MenuPopup>(prefab);
			instance.transform.SetParent(parent, false);
			return instance;
		}

		protected override void _Unity_Start()
		{
			base._Unity_Start();
			EventDelegate.Add(_ui.closeButton.onClick, () =>
			{
				if (OnClickCloseButton != null) OnClickCloseButton(this, EventArgs.Empty);
				Close();
			});
		}

		public MenuPopupButton AddButton(string text, bool isPushed = false)
		{
			int id = _ButtonCount++;
			MenuPopupButton button = MenuPopupButton.Show(_ui.grid.transform);
			button.name = "MenuPopupButton" + id;
			button.Text = text;
			button.IsPushed = isPushed;
			button.Click += (sender, e) =>
			{
				ButtonId = id;
				if (OnClickButton != null) OnClickButton(this, EventArgs.Empty);
			};
			_ui.grid.Reposition();
			return button;
		}
	}
}
