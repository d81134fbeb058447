/*
 * Builds the layout editor's footer. A category tab fills the button grid with one button per
 * avatar, or with one button per distinct item of that category. The save and combo buttons raise
 * events or open the combo list. Initialize must run first: it hooks the combo view's Close and
 * the scroll view's Selected, which OnDestroy unhooks, and it fills the grid for tab 0. Items and
 * avatars come from the EditManager singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using UnityEngine;

namespace RoomLayout
{
	/// <summary>
	/// The editor's footer: category tabs (0 = the avatars, n = category "n00"), the buttons of the
	/// chosen tab, the save buttons and the combo list.
	/// </summary>
	public class FooterView : MonoBehaviour
	{
		public event EventHandler SaveRoomLayout = delegate {};
		public event EventHandler SaveRoomCombo = delegate {};

		[SerializeField] CategoryScrollView _categoryScrollView;
		[SerializeField] UIGrid _buttonGrid;
		[SerializeField] ComboView _comboView;

		/// <summary>
		/// Indexed in step with EditAvatarList, so it needs at least as many sprites as there are
		/// avatars.
		/// </summary>
		List<Sprite> _AvatarDisps { get; set; }

		EditManager _EM
		{
			get { return Singleton<EditManager>.Instance; }
		}

		public void Initialize(List<Sprite> avatarDisps)
		{
			_AvatarDisps = avatarDisps;
			_comboView.gameObject.SetActive(false);
			_comboView.Close += _ComboView_Close;
			_categoryScrollView.Selected += _CategoryScrollView_Selected;
			_CategoryScrollView_Selected(0);
		}

		public void OnClickSaveButton()
		{
			SaveRoomLayout(this, EventArgs.Empty);
		}

		public void OnClickComboSaveButton()
		{
			SaveRoomCombo(this, EventArgs.Empty);
		}

		public void OnClickComboLoadButton()
		{
			_ShowComboView(FooterComboViewMode.Load);
		}

		public void OnClickComboDeleteButton()
		{
			_ShowComboView(FooterComboViewMode.Delete);
		}

		void OnDestroy()
		{
			_comboView.Close -= _ComboView_Close;
			_categoryScrollView.Selected -= _CategoryScrollView_Selected;
		}

		void _ShowComboView(FooterComboViewMode mode)
		{
			_comboView.gameObject.SetActive(true);
			_comboView.Initialize(_EM.ReceiveCombo.combo_list, mode);
		}

		void _ComboView_Close(object sender, EventArgs e)
		{
			_comboView.gameObject.SetActive(false);
		}

		void _CategoryScrollView_Selected(int id)
		{
			Transform grid = _buttonGrid.transform;
			while (0 < grid.childCount)
			{
				GameObject old = grid.GetChild(0).gameObject;
				// Detaching first lowers childCount at once; Destroy alone takes effect only later
				// in the frame, so the loop would not end.
				old.transform.SetParent(null, false);
				Destroy(old);
			}

			if (id == 0)
			{
				for (int i = 0; i < _EM.EditAvatarList.Count; ++i)
				{
					AvatarButton button = AvatarButton.Show(grid);
					button.name = "Avatar" + (i + 1);
					button.EditData = _EM.EditAvatarList[i];
					button.Disp = _AvatarDisps[i];
					button.Click += _AvatarButton_Click;
				}
			}
			else
			{
				// Tab 3, for example, gives category "0300".
				string categoryId = id.ToString("D2") + "00";
				// Distinct leaves one button per item, even when the category lists the same item
				// more than once.
				foreach (Data.ItemData item in _EM.GetItemList_Category(categoryId).Select(x => x.Item).Distinct())
				{
					ItemButton button = ItemButton.Show(grid);
					button.name = "Item" + item.item_id;
					button.ItemData = item;
				}
			}
			_buttonGrid.Reposition();
		}

		/// <summary>
		/// An avatar button places its avatar at the grid's corner (if it is not in the room) and selects it.
		/// </summary>
		void _AvatarButton_Click(object sender, EventArgs e)
		{
			EditData_Avatar editData = (sender as AvatarButton).EditData;
			if (!editData.IsPlacing)
			{
				// An overlapping layout is rolled back before the avatar is placed at cell (0,0)
				// facing direction 0.
				if (_EM.IsOverlappedGridObjects())
				{
					_EM.Undo();
				}
				editData.X = 0;
				editData.Y = 0;
				editData.Direction = 0;
				editData.IsPlacing = true;
				editData.NotifyUpdateDisplay();
			}
			// The avatar is selected whether it was just placed or already in the room.
			_EM.NotifyChangeCurrentEditData(editData);
		}
	}
}
