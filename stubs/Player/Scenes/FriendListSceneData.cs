/*
 * Stand-in for the FriendList scene file's inspector wiring, which is not part of the source: each
 * panel's alpha tween fades the panel's background and reports its end to OnFinishedFade.
 */
using FriendList;
using UnityEngine;

namespace Player
{
	public class FriendListSceneData : MonoBehaviour
	{
		void Awake()
		{
			var root = FindObjectOfType<FriendList.FriendList>();
			foreach (FriendListPop pop in new FriendListPop[] { root.panelMemo, root.panelSort, root.panelNameId })
			{
				Destroy(pop.tweenAlpah.gameObject);
				pop.tweenAlpah = pop.spriteBg.gameObject.AddComponent<TweenAlpha>();
				pop.tweenAlpah.from = 0f;
				pop.tweenAlpah.to = 1f;
				pop.spriteBg.alpha = 0f;
				EventDelegate.Add(pop.tweenAlpah.onFinished, pop.OnFinishedFade);
				pop.gameObject.SetActive(false);
			}
		}
	}
}
