using System;
using UnityEngine;

namespace Common
{
	/// <summary>
	/// A button of a ListPopup, carrying what it stands for.
	/// </summary>
	public interface IListPopupButton
	{
		object Context { get; set; }
	}

	/// <summary>
	/// A popup listing one button per choice under a header; a tap tells which, the close button or
	/// Close ends it.
	/// </summary>
	public class ListPopup : BasePopup
	{
		private const string _PREFAB_PATH = "Prefabs/Common/ListPopup";
		private const string _PREFAB_PATH_BUTTON = "Prefabs/Common/ListPopupButton";

		[SerializeField]
		private UIComponents _ui;

		[Serializable]
		private class UIComponents
		{
			public UILabel headerLabel;
			public UIButton closeButton;
			public UIGrid grid;
		}

		public event Action<ListPopup, IListPopupButton> Click;

		public static ListPopup Show(Transform parent)
		{
			var prefab = Resources.Load<ListPopup>(_PREFAB_PATH);
			var instance = Instantiate<ListPopup>(prefab);
			instance.transform.SetParent(parent, false);
			instance._ui.closeButton.SetOnClickMethod(instance.Close);
			return instance;
		}

		public string HeaderTitle
		{
			set { _ui.headerLabel.text = value; }
		}

		public IListPopupButton AddButton(string text)
		{
			var prefab = Resources.Load<ListPopupButton>(_PREFAB_PATH_BUTTON);
			var button = Instantiate<ListPopupButton>(prefab);
			button.transform.SetParent(_ui.grid.transform, false);
			button.Setup(text, () => { if (Click != null) Click(this, button); });
			_ui.grid.Reposition();
			return button;
		}
	}

	/// <summary>
	/// One choice of a ListPopup.
	/// </summary>
	public class ListPopupButton : MonoBehaviour, IListPopupButton
	{
		public UIButton button;
		public UILabel label;

		private Action _onClick;

		public object Context { get; set; }

		public void Setup(string text, Action onClick)
		{
			label.text = text;
			_onClick = onClick;
			button.SetOnClickMethod(_OnClickButton);
		}

		private void _OnClickButton()
		{
			_onClick();
		}
	}
}
