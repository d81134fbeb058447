/*
 * Part of the stand-in for the scene files' inspector data (see the *SceneData files): a fade as a
 * scene sets one up, on the sprite it fades, from clear to shown, reporting its end (On Finished).
 */
using UnityEngine;

namespace Player
{
	public static class Fades
	{
		/// <summary>
		/// Puts the fade on the sprite, in place of the placeholder's own, and the sprite in the part it
		/// covers, which starts hidden (the code shows it).
		/// </summary>
		public static TweenAlpha Fade(UIWidget sprite, TweenAlpha placeholder, GameObject part, EventDelegate.Callback onFinished)
		{
			Object.Destroy(placeholder.gameObject);
			sprite.transform.SetParent(part.transform, false);
			part.SetActive(false);
			sprite.alpha = 0f;
			TweenAlpha tween = sprite.gameObject.AddComponent<TweenAlpha>();
			tween.from = 0f;
			tween.to = 1f;
			tween.enabled = false;
			EventDelegate.Set(tween.onFinished, onFinished);
			return tween;
		}
	}
}
