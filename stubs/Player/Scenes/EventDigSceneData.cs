/*
 * Stand-in for the EventDig scene file's inspector data, which is not part of the source: the
 * arrays the scene fills (the crop count labels, the synthesis popup's two item pictures with
 * their count labels, the sound-effect sources) and the fades of the loading modal and of the
 * synthesis popup's modal (the popup starts hidden). Button On Click wiring is left to the
 * Player's `call` command.
 */
using UnityEngine;

namespace Player
{
	public class EventDigSceneData : MonoBehaviour
	{
		const int Crops = 2, Disps = 2, Sources = 4;

		void Awake()
		{
			var dig = FindObjectOfType<EventDig.EventDig>();
			dig.labelCounts = new UILabel[Crops];
			for (int i = 0; i < Crops; i++)
			{
				dig.labelCounts[i] = new GameObject("labelCount" + i).AddComponent<UILabel>();
				dig.labelCounts[i].transform.SetParent(dig.rewardContainer2.transform, false);
			}
			dig.panelPop.spriteDisps = new UI2DSprite[Disps];
			for (int i = 0; i < Disps; i++)
			{
				dig.panelPop.spriteDisps[i] = new GameObject("spriteDisp" + i).AddComponent<UI2DSprite>();
				dig.panelPop.spriteDisps[i].transform.SetParent(dig.panelPop.transform, false);
				new GameObject("label").AddComponent<UILabel>().transform.SetParent(dig.panelPop.spriteDisps[i].transform, false);
			}
			dig.tweenAlphaModal = Fades.Fade(dig.spriteModal, dig.tweenAlphaModal, dig.modal, dig.OnFinishedModal);
			dig.panelPop.tweenAlphaModalPop = Fades.Fade(dig.panelPop.spriteModalPop, dig.panelPop.tweenAlphaModalPop, dig.panelPop.gameObject, dig.panelPop.OnFinishedFade);
			dig.audioSources = new AudioSource[Sources];
			for (int i = 0; i < Sources; i++) dig.audioSources[i] = dig.gameObject.AddComponent<AudioSource>();
		}
	}
}
