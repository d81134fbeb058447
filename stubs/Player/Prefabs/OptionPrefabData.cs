/*
 * Stand-in for the layout of the Option prefabs with switches, which is not part of the source:
 * the on/off toggles sit in the screen's widget, hidden until the settings have loaded (so they
 * start, and report their state, only once it is shown); each on/off pair is a radio group.
 */
using System.Linq;
using Option;
using UnityEngine;

namespace Player
{
	public class OptionPrefabData : MonoBehaviour
	{
		static int _group = 1000;

		void Awake()
		{
			if (Own<View_Option_Push>())
				Toggles("PushWidget", "FriendRequest", "FriendAccept", "Water", "MyNoteComment", "MyNoteAgree", "MyMessageComment", "MyCommentReplied", "BirthDay", "AllTalk", "Event", "Diet");
			if (Own<View_Option_RandomVisit>())
				Toggles("RandomWidget", "Permit", "Same");
		}

		// GetComponent on a placeholder would make the component; only look at what the prefab holds.
		bool Own<T>() where T : Component
		{
			return GetComponents<Component>().OfType<T>().Any();
		}

		void Toggles(string widgetName, params string[] roots)
		{
			Transform widget = transform.Find(widgetName);
			foreach (string root in roots)
			{
				// each on/off pair is a radio group
				widget.Find(root + "/OnToggle").GetComponent<UIToggle>().group = ++_group;
				widget.Find(root + "/OffToggle").GetComponent<UIToggle>().group = _group;
			}
			widget.gameObject.SetActive(false);
		}
	}
}
