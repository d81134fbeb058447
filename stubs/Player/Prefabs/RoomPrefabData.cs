/*
 * Stand-in for the inspector data of the Room's prefabs, which is not part of the source: the dance
 * popup's three dance buttons (idol, hawaii, bon, in that order) and the touch box on an avatar's
 * container that the room's raycast finds (its parent is the AvatarController), about an avatar's
 * size, standing on its feet.
 */
using System.Reflection;
using UnityEngine;

namespace Player
{
	public class DancePopupPrefabData : MonoBehaviour
	{
		void Awake()
		{
			var buttons = new UIButton[3];
			for (int i = 0; i < 3; i++) buttons[i] = transform.Find("danceButton" + i).GetComponent<UIButton>();
			typeof(Room.DancePopup).GetField("_danceButtonList", BindingFlags.Instance | BindingFlags.NonPublic)
				.SetValue(GetComponent<Room.DancePopup>(), buttons);
		}
	}

	public class AvatarTouchCollider : BoxCollider
	{
		public AvatarTouchCollider()
		{
			center = new Vector3(0, 80, 0);
			size = new Vector3(100, 160, 1);
		}
	}
}
