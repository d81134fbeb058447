/*
 * Stand-in for the Room scene file's inspector data, which is not part of the source: the UI under
 * its UIRoot, the UI's own camera and where it looks, what starts hidden, the dance's finish button
 * inside the dance UI, the lists the scene holds (avatarList, gridObjectList), where the avatars stand, and
 * the share component that lives in the scene. Button wiring is left to the Player's `call` command.
 */
using System.Collections.Generic;
using System.Reflection;
using Room;
using UnityEngine;

namespace Player
{
	public class RoomSceneData : MonoBehaviour
	{
		const BindingFlags Field = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

		void Awake()
		{
			if (Common.ShareSpriteSNS.SharedInstance == null)
			{
				new GameObject("ShareSpriteSNS").AddComponent<Common.ShareSpriteSNS>();
			}
			var scene = FindObjectOfType<SceneRoom>();
			object main = Get(scene, "_main"), ui = Get(scene, "_ui");
			// the UI hangs under the scene's UIRoot
			((GameObject)Get(ui, "rootMain")).transform.SetParent(((Component)Get(ui, "uiRoot")).transform, false);
			// shown only when used: the night or morning background, screenshot, dance and hidden-UI parts
			foreach (string name in new[] { "bgMorning", "bgNight" }) ((Component)Get(main, name)).gameObject.SetActive(false);
			foreach (string name in new[] { "rootScreenShot", "rootDance" }) ((GameObject)Get(ui, name)).SetActive(false);
			foreach (string name in new[] { "danceFinishButton", "roomMenuHide" }) ((Component)Get(ui, name)).gameObject.SetActive(false);
			// the dance's finish button is a part of the dance UI, which goes when the dance ends
			((Component)Get(ui, "danceFinishButton")).transform.SetParent(((GameObject)Get(ui, "rootDance")).transform, false);
			// avatars stand at their tiles' centres, like the floor colliders (half a tile, 36, down)
			((GameObject)Get(main, "rootAvatar")).transform.localPosition = new Vector3(0, -36, 0);
			// the UI has its own camera, apart from the room's, so a touch on the room hits no UI
			var uiCamera = new GameObject("uiCamera").AddComponent<Camera>();
			uiCamera.transform.position = new Vector3(0, 100000, 0);
			// and the UI stands where that camera looks, so the room's own rays meet none of the UI's colliders
			((Component)Get(ui, "uiRoot")).transform.position = uiCamera.transform.position;
			Set(ui, "camera", uiCamera);
			Set(main, "avatarList", new List<AvatarController>());
			Set(main, "gridObjectList", new List<GridObject>());
		}

		static object Get(object obj, string name)
		{
			return obj.GetType().GetField(name, Field).GetValue(obj);
		}

		static void Set(object obj, string name, object value)
		{
			obj.GetType().GetField(name, Field).SetValue(obj, value);
		}
	}
}
