/*
 * Stand-in for the RoomLayout scene file's inspector data, which is not part of the source: the
 * avatar slots (_avatarGridObjectList), the category tab buttons (Category1.., tab 0 = avatars,
 * tab n = category "n00"), the wall and floor and the footer's content shown only once loaded,
 * and the gem bar that Home leaves over every scene (made here when the Player jumps in straight
 * after login), the avatar child the blank avatar prefab lacks, and the combo button prefab's red
 * (selected) frame, hidden until chosen. Button wiring is left to the Player's `call` command;
 * DragTo stands in for dragging the selection over the floor or wall colliders (no drag by `touch`).
 */
using System.Collections.Generic;
using System.Reflection;
using Common.Purchase;
using RoomLayout;
using UnityEngine;

namespace Player
{
	public class RoomLayoutSceneData : MonoBehaviour
	{
		const int AvatarSlots = 3, Categories = 13;
		const BindingFlags Field = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

		void Awake()
		{
			if (CurrencyBar.SharedInstance == null)
			{
				CurrencyBar.Create(BarViewMode.GemOnly, BarViewAnchorType.RightTop, null);
			}
			// the avatar prefab's placeholder is blank: give it the avatar child AvatarPanel clones
			GameObject avatarPrefab = Common.StaticManager.smileAvatarPrefab;
			if (avatarPrefab.transform.childCount == 0)
			{
				Instantiate(Resources.Load<SmileAvatar.SmileAvatarManager>("SmileAvatar/Avatar")).transform.SetParent(avatarPrefab.transform, false);
			}
			((Component)Get(Resources.Load<ComboButton>("Prefabs/RoomLayout/ComboButton"), "_redFrameSprite")).gameObject.SetActive(false);
			var scene = FindObjectOfType<SceneRoomLayout>();
			object main = Get(scene, "_main"), ui = Get(scene, "_ui");
			((Component)Get(main, "interiorWall")).gameObject.SetActive(false);
			((Component)Get(main, "interiorFloor")).gameObject.SetActive(false);
			((GameObject)Get(ui, "containerRoot")).SetActive(false);

			var avatars = (List<AvatarGridObject>)Get(scene, "_avatarGridObjectList");
			var blueprint = Resources.Load<AvatarGridObject>("RoomLayout/AvatarGridObject");
			for (int i = 0; i < AvatarSlots; i++)
			{
				AvatarGridObject avatar = Instantiate(blueprint);
				avatar.name = "Avatar" + (i + 1);
				avatar.transform.SetParent(((GameObject)Get(main, "interiorRoot")).transform, false);
				avatars.Add(avatar);
			}

			var footer = (FooterView)Get(ui, "footerView");
			var tabs = (CategoryScrollView)Get(footer, "_categoryScrollView");
			var scroll = (UIScrollView)Get(tabs, "_scrollView");
			var buttons = (List<CategoryButton>)Get(tabs, "_buttonList");
			for (int i = 0; i <= Categories; i++)
			{
				var o = new GameObject("Category" + (i + 1));
				o.transform.SetParent(scroll.transform, false);
				o.AddComponent<UIPlaySound>();
				CategoryButton button = o.AddComponent<CategoryButton>();
				button.buttonId = i;
				o.GetComponent<Common.CommonButton>().normalSprite = "bt_category_" + i.ToString("D2") + "_1";
				buttons.Add(button);
			}
		}

		/// <summary>
		/// What the scene's touch-moved handler does when the drag reaches the floor tile (x, y), or the
		/// wall tile (x, y) on wall side `wallDirection`.
		/// </summary>
		public void DragTo(int x, int y, int wallDirection = -1)
		{
			EditData edit = Common.Singleton<EditManager>.Instance.CurrentEditData;
			if (edit == null || edit.IsLocked) return;
			if (0 <= wallDirection && edit.Direction != wallDirection)
			{
				edit.Direction = wallDirection;
				edit.NotifyUpdateDisplay();
			}
			if (edit.ChangeGridPosition(x, y)) edit.NotifyUpdateDisplay();
		}

		static object Get(object obj, string name)
		{
			return obj.GetType().GetField(name, Field).GetValue(obj);
		}
	}
}
