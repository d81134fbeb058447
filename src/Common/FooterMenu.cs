using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
	/// <summary>
	/// The footer of Home, Room and Garden: five main buttons (MainButton0-4), each but the shop
	/// opening its row of sub buttons (SubMenu{i}/SubButton{j}). A click on a sub button, or on
	/// the shop, tells which through ClickMenuIndex and ClickSubMenuIndex.
	/// </summary>
	public class FooterMenu : MonoBehaviour
	{
		private const string _PREFAB_PATH = "Prefabs/Common/Menu/FooterMenu";
		private const int _SHOP_MENU_INDEX = 4;

		/// <summary>
		/// How many sub buttons each main button has; the last of menus 0 and 1 only shows where it
		/// belongs (the way back to the room from the garden, the room post in one's own room).
		/// </summary>
		private static readonly int[] _SUB_MENU_COUNT = { 6, 6, 3, 2, 0 };

		public event EventHandler OnClickButton = (sender, e) => { };

		public List<UIButton> buttonList = new List<UIButton>();

		public int ClickMenuIndex { get; private set; }
		public int ClickSubMenuIndex { get; private set; }

		private readonly List<GameObject> _SubMenuList = new List<GameObject>();

		public static FooterMenu Show(MenuType menuType, Transform parent)
		{
			FooterMenu prefab = Resources.Load<FooterMenu>(_PREFAB_PATH);
			FooterMenu menu = Instantiate(prefab);
			menu.transform.SetParent(parent, false);
			menu._SetupComponents(menuType);
			return menu;
		}

		/// <summary>
		/// Friend requests and unread talks on the friends' menu, new notes on the square's.
		/// </summary>
		public void UpdateBadge(Data.MenuGetGlobalStateReceive menuData)
		{
			Data.BadgeState state = menuData.badge_state ?? new Data.BadgeState();
			_SetBadge("SubMenu1/SubButton2/Badge", state.friend_request_count);
			_SetBadge("SubMenu1/SubButton4/Badge", state.talk_unread_count);
			_SetBadge("MainButton1/Badge", state.friend_request_count + state.talk_unread_count);
			_SetBadge("MainButton2/Badge", state.note_new_count);
		}

		public void CloseAllSubMenu()
		{
			foreach (GameObject subMenu in _SubMenuList)
			{
				subMenu.SetActive(false);
			}
		}

		private void _SetupComponents(MenuType menuType)
		{
			for (int i = 0; i < _SUB_MENU_COUNT.Length; i++)
			{
				int menuIndex = i;
				UIButton button = transform.Find("MainButton" + i).GetComponent<UIButton>();
				buttonList.Add(button);
				EventDelegate.Set(button.onClick, new EventDelegate.Callback(() => _OnClickMainButton(menuIndex)));

				GameObject subMenu = transform.Find("SubMenu" + i).gameObject;
				_SubMenuList.Add(subMenu);
				for (int j = 0; j < _SUB_MENU_COUNT[i]; j++)
				{
					int subMenuIndex = j;
					UIButton subButton = subMenu.transform.Find("SubButton" + j).GetComponent<UIButton>();
					EventDelegate.Set(subButton.onClick, new EventDelegate.Callback(() => _Click(menuIndex, subMenuIndex)));
				}
			}
			bool isGarden = menuType == MenuType.MyGarden || menuType == MenuType.FriendGarden;
			_SubMenuList[0].transform.Find("SubButton5").gameObject.SetActive(isGarden);
			_SubMenuList[1].transform.Find("SubButton5").gameObject.SetActive(menuType == MenuType.MyRoom);
			CloseAllSubMenu();
		}

		private void _OnClickMainButton(int menuIndex)
		{
			if (menuIndex == _SHOP_MENU_INDEX)
			{
				_Click(menuIndex, 0);
				return;
			}
			bool isOpen = _SubMenuList[menuIndex].activeSelf;
			CloseAllSubMenu();
			_SubMenuList[menuIndex].SetActive(!isOpen);
		}

		private void _Click(int menuIndex, int subMenuIndex)
		{
			ClickMenuIndex = menuIndex;
			ClickSubMenuIndex = subMenuIndex;
			CloseAllSubMenu();
			OnClickButton(this, EventArgs.Empty);
		}

		private void _SetBadge(string path, uint count)
		{
			UILabel badge = transform.Find(path).GetComponent<UILabel>();
			badge.gameObject.SetActive(0 < count);
			badge.text = Math.Min(count, 99u).ToString();
		}
	}
}
