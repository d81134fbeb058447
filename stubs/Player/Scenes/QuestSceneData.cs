/*
 * Stand-in for the Quest scene file's inspector data, which is not part of the source: the row
 * template starts hidden (its copies show once filled; hidden from the start, it never placed
 * its reward label), the three tabs carry BtnMenu with their numbers, the help panel starts
 * hidden, and the loading modal fades. Taps are left to the Player's `call` command.
 */
using UnityEngine;

namespace Player
{
	public class QuestSceneData : MonoBehaviour
	{
		void Awake()
		{
			var quest = FindObjectOfType<Quest.Quest>();
			quest.questContents.quest = quest;
			quest.questContents.gameObject.SetActive(false);
			quest.questContents.CancelInvoke();
			quest.panelHelp.SetActive(false);
			quest.tweenAlphaModal = Fades.Fade(quest.spriteModal, quest.tweenAlphaModal, quest.modal, quest.OnFinishedModal);
			Common.CommonButton[] tabs = { quest.btnMenu0, quest.btnMenu1, quest.btnMenu2 };
			for (int i = 0; i < tabs.Length; i++)
			{
				var menu = tabs[i].gameObject.AddComponent<Quest.BtnMenu>();
				menu.btnIdx = i;
				menu.quest = quest;
				menu.btnSE = quest.btnSE;
			}
		}
	}
}
