/*
 * Stand-in for the Omikuji scene file's inspector data, which is not part of the source: the draw
 * animation panel starts hidden and plays by itself each time it is shown.
 */
using System.Reflection;
using UnityEngine;

namespace Player
{
	public class OmikujiSceneData : MonoBehaviour
	{
		void Awake()
		{
			var panel = FindObjectOfType<Omikuji.Screen_Omikuji>().transform.Find("PanelAnimation").gameObject;
			var anim = panel.GetComponent<AnimationController_SpriteStudio>();
			typeof(AnimationController_SpriteStudio).GetField("isPlayAutomatically", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(anim, true);
			panel.SetActive(false);
		}
	}
}
