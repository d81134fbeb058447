/*
 * Stand-in for the inspector data of the avatar prefab (Prefabs/SmileAvatar/SmileAvatar), which is not
 * part of the source: its one child, which holds the SmileAvatarManager, and under that the bones,
 * arm-swap bones, emoticon and effect anchors the manager hangs its part sprites on (the names
 * AvatarTransformDics looks for). SmileAvatarBones also stands on avatars that scenes hold.
 */
using UnityEngine;

namespace Player
{
	public class SmileAvatarPrefabData : MonoBehaviour
	{
		/// <summary>The child the rooms instantiate and read the manager from (filled by the engine).</summary>
		public SmileAvatar.SmileAvatarManager Avatar;
	}

	public class SmileAvatarBones : MonoBehaviour
	{
		public Transform shadow, upperarml, forearml, handl, thighl, kneel, body, waist, thighr, kneer, head,
			upperarmr, forearmr, handr, eyebrowr, eyebrowl, eyer, eyel, nose, mouth, emoticon,
			effect01, effect02, effect03, effect04, effect91, effect92, effect93, effect94,
			upperarml_1, forearml_1, handl_1, upperarmr_1, forearmr_1, handr_1,
			upperarml_2, forearml_2, handl_2, upperarmr_2, forearmr_2, handr_2;
	}
}
