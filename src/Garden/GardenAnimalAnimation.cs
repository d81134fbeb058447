/*
 * Adds a write-only switch to the sprite animation that shows or hides the balloon sprite and talk
 * label together.
 */
namespace Garden
{
	using UnityEngine;

	public class GardenAnimalAnimation :CLife2DSpriteAnimation
	{
		public GardenAnimalAnimation()
		{
		}

		public bool IsPopEventTalkBalloon
		{
			set
			{
				this.GetScript<UISprite>("Balloon").gameObject.SetActive( value);
				this.GetScript<UILabel>("TalkLabel").gameObject.SetActive( value);
			}
		}
	}
}
