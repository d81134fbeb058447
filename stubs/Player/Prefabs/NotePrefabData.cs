/*
 * Stand-in for the inspector data of the Note_ContentCapture prefab, which is not part of the
 * source: its picture child (ImageSprite, a UI2DSprite) that the capture finds among its children
 * before anything else has made it.
 */
using UnityEngine;

namespace Player
{
	public class NotePrefabData : MonoBehaviour
	{
		void Awake()
		{
			transform.Find("ImageSprite").GetComponent<UI2DSprite>();
		}
	}
}
