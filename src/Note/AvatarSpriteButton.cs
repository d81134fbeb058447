/*
 * A UIButton that stays white in every state and plays a button sound at the volume saved under
 * the SEVolume preference.
 */
using UnityEngine;

namespace Note
{
	public class AvatarSpriteButton : UIButton
	{
		void Awake(){
			defaultColor = Color.white;
			hover = Color.white;
			pressed = Color.white;
			disabledColor = Color.white;
			UIPlaySound playSound = NGUITools.AddMissingComponent<UIPlaySound>(gameObject);
			playSound.volume = PlayerPrefs.GetFloat ("SEVolume");
			playSound.audioClip = Resources.Load<AudioClip> ("Sounds/SE/se_button_01");
		}
	}
}
