/*
 * Stand-in for the layout of the Option prefabs with switches, which is not part of the source:
 * the on/off toggles sit in the screen's widget, hidden until the settings have loaded (so they
 * start, and report their state, only once it is shown); each on/off pair is a radio group. The
 * passbooks' Tab holds the buy, gift and use tab buttons.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
			if (Own<View_Option_PassbookGem>() || Own<View_Option_PassbookTicket>())
				foreach (string tab in new[] { "Buy", "Gift", "Use" })
				{
					SelectButton button = NGUITools.AddChild(transform.Find("Tab").gameObject).AddComponent<SelectButton>();
					button.name = tab;
					foreach (string state in new[] { "on", "off" })
						typeof(SelectButton).GetField(state + "SpriteName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(button, "tab_" + state);
					typeof(SelectButton).GetField("spriteActivePanels", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(button, new List<UISprite>());
				}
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
