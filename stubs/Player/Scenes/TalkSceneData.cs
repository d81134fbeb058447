/*
 * Stand-in for the Talk scene file's inspector wiring, which is not part of the source: the friend
 * search input submits to FriendSearchSubmit, the message input (the scene's TalkInput, whose send
 * button calls NewSubmit) submits to TalkCommentOnSubmit and reports its changes to TalkInputOnChange.
 * The messages' parent sits in the talk scroll view, which scrolls vertically. The panels the code
 * only opens (the first-time caution, the talk, stamp, option and sort panels) start hidden.
 * Button On Click wiring is left to the Player's `call` command.
 */
using Talk;
using UnityEngine;

namespace Player
{
	public class TalkSceneData : MonoBehaviour
	{
		void Awake()
		{
			var talk = FindObjectOfType<TalkControlScript>();
			EventDelegate.Add(talk.searchInput.onSubmit, () => talk.FriendSearchSubmit(talk.searchInput));
			EventDelegate.Add(talk.sendCommentInput.onSubmit, () => talk.TalkCommentOnSubmit(talk.sendCommentInput));
			EventDelegate.Add(talk.sendCommentInput.onChange, () => talk.TalkInputOnChange(talk.sendCommentInput));
			talk.TalkDragScrollViewObject.transform.parent = talk.talkUIScrollView.transform;
			talk.talkUIScrollView.movement = UIScrollView.Movement.Vertical;
			// the panels the code only opens start hidden
			foreach (GameObject panel in new[] { talk.firstCautionPanel, talk.talkPanelWidget, talk.stampPanel, talk.optionPanelWidget, talk.talkOptionPanel,
				talk.myTalkOptionPanel, talk.myStampOptionPanel, talk.friendTalkOptionPanel, talk.friendStampOptionPanel, talk.sortPopupPanel })
			{
				panel.SetActive(false);
			}
		}
	}
}
