/*
 * Stand-in for the Gacha scene file's inspector data, which is not part of the source: the theme
 * list's parts under gachaList, the theme menu's parts under menu, the panels that start hidden,
 * the loading modal's and the item preview's fades, and the tabs' numbers. Taps on
 * banners, tabs and items are left to the Player's `call` command (their OnClickEvent).
 */
using UnityEngine;

namespace Player
{
	public class GachaSceneData : MonoBehaviour
	{
		void Awake()
		{
			var gacha = FindObjectOfType<Gacha.Gacha>();
			foreach (Component part in new Component[] { gacha.gridList, gacha.scrollViewList })
			{
				part.transform.SetParent(gacha.gachaList.transform, false);
			}
			foreach (Component part in new Component[] { gacha.spriteMenu, gacha.tab0, gacha.tab1, gacha.tab2, gacha.scrollArea.transform, gacha.uIDragScrollView })
			{
				part.transform.SetParent(gacha.menu.transform, false);
			}
			foreach (GameObject panel in new[] { gacha.panelDisp, gacha.panelGacha, gacha.panelResultDisp, gacha.panelInfo })
			{
				panel.SetActive(false);
			}
			gacha.tweenAlphaModal = Fades.Fade(gacha.spriteModal, gacha.tweenAlphaModal, gacha.modal, gacha.OnFinishedModal);
			gacha.tweenAlphaModalDisp = Fades.Fade(gacha.spriteModalDisp, gacha.tweenAlphaModalDisp, gacha.panelDisp, gacha.OnFinishedDisp);
			gacha.tab1.btnIdx = 1;
			gacha.tab2.btnIdx = 2;
		}
	}
}
