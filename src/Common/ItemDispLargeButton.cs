/*
 * Shows one tappable item picture loaded from a prefab: Show instantiates it under the parent and
 * routes its button to the Click event. The properties write straight into the serialized UI
 * parts, so the two marks are read back from their active flags, while name and depth keep their
 * own fields.
 */
using System;
using UnityEngine;

namespace Common
{
	/// <summary>
	/// A large picture of an item that can be tapped: its name, rarity, and marks for a moving item
	/// and for one already owned.
	/// </summary>
	public class ItemDispLargeButton : MonoBehaviour
	{
		private const string _PREFAB_PATH = "Prefabs/Common/ItemDispLargeButton";

		[SerializeField]
		private UIComponents _ui;

		[Serializable]
		private class UIComponents
		{
			public UIButton button;
			public UI2DSprite spriteItem;
			public UISprite spriteRarity;
			public UILabel labelName;
			public GameObject markAnimation;
			public GameObject markGet;
		}

		public event Action Click;

		private int _Depth;
		private string _Name;

		public static ItemDispLargeButton Show(Transform parent)
		{
			var prefab = Resources.Load<ItemDispLargeButton>(_PREFAB_PATH);
			var instance = Instantiate<ItemDispLargeButton>(prefab);
			instance.transform.SetParent(parent, false);
			instance._ui.button.SetOnClickMethod(instance._OnClickButton);
			return instance;
		}

		public Sprite ItemSprite
		{
			get { return _ui.spriteItem.sprite2D; }
			set { _ui.spriteItem.sprite2D = value; }
		}

		public bool IsAnimation
		{
			get { return _ui.markAnimation.activeSelf; }
			set { _ui.markAnimation.SetActive(value); }
		}

		public bool IsGet
		{
			get { return _ui.markGet.activeSelf; }
			set { _ui.markGet.SetActive(value); }
		}

		public int Rarity
		{
			// A rarity of 3 selects the sprite img_rarity_3.
			set { _ui.spriteRarity.spriteName = "img_rarity_" + value; }
		}

		public string Name
		{
			get { return _Name; }
			set
			{
				_Name = value;
				_ui.labelName.text = value;
			}
		}

		public int Depth
		{
			get { return _Depth; }
			set
			{
				_Depth = value;
				// Depth 10 puts the picture at 11, the rarity at 12 and the name at 13, so the
				// name draws on top.
				_ui.spriteItem.depth = value + 1;
				_ui.spriteRarity.depth = value + 2;
				_ui.labelName.depth = value + 3;
			}
		}

		private void _OnClickButton()
		{
			// Click stays null until something subscribes, hence the check.
			if (Click != null) Click();
		}
	}
}
