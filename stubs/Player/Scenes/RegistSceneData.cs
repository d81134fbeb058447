/*
 * Stand-in for the Regist scene file's inspector data, which is not part of the source: the arrays
 * the scene fills (the four balloon typewriters, the water candidates' pictures), the opening
 * typewriters, the fades' On Finished calls, the rotate button on the avatar, and the UI root the
 * thumbnail is taken under.
 * Button On Click wiring is left to the Player's `call` command.
 */
using Regist;
using UnityEngine;

namespace Player
{
	public class RegistSceneData : MonoBehaviour
	{
		const int Balloons = 4, WaterCandidates = 10, ColorGrids = 3, ColorsPerGrid = 8;

		void Awake()
		{
			var regist = FindObjectOfType<RegistControlScript>();
			regist.rootMono = regist;
			regist.gameObject.AddComponent<UIRoot>();

			GameObject[] balloonPanels = { regist.welcomePanel, regist.termsPanel, regist.nameInputPanel, regist.completePanel };
			regist.bTECList = new BaloonTypewriterEffectControl[Balloons];
			regist.btecFlagList = new bool[Balloons];
			for (int i = 0; i < Balloons; i++)
			{
				var balloon = new GameObject("Balloon" + i).AddComponent<BaloonTypewriterEffectControl>();
				balloon.transform.SetParent(balloonPanels[i].transform, false);
				balloon.rCS = regist;
				balloon.tecNum = i;
				balloon.te = balloon.gameObject.AddComponent<TypewriterEffect>();
				EventDelegate.Set(balloon.te.onFinished, balloon.OnFinished);
			}

			regist.userImageSpriteList = new UI2DSprite[WaterCandidates];
			for (int i = 0; i < WaterCandidates; i++)
			{
				var grid = i < WaterCandidates / 2 ? regist.userImageGridForWater0 : regist.userImageGridForWater1;
				var cell = new GameObject("UserImage" + i);
				cell.transform.SetParent(grid.transform, false);
				cell.SetActive(false);
				var picture = new GameObject("Sprite").AddComponent<UI2DSprite>();
				picture.transform.SetParent(cell.transform, false);
				regist.userImageSpriteList[i] = picture;
			}

			regist.dSC.rCS = regist;
			regist.dSC.setDisps = new[] { regist.setDisp0, regist.setDisp1 };
			regist.dSC.itemDisps = new[] { regist.itemDisp0, regist.itemDisp1, regist.itemDisp2, regist.itemDisp3 };

			var rotate = new GameObject("angleButton").AddComponent<AvatarAngleChange>();
			rotate.transform.SetParent(regist.makeAvatarPanel.transform, false);
			rotate.sAM = regist.smileAvatarManager;

			PartsColorPallet palette = regist.pCP;
			palette.rCS = regist;
			palette.grids = new GameObject[ColorGrids];
			palette.colorButton = new UIButton[ColorGrids * ColorsPerGrid];
			for (int g = 0; g < ColorGrids; g++)
			{
				palette.grids[g] = new GameObject("ColorGrid" + g);
				palette.grids[g].transform.SetParent(palette.uIScrollView.transform, false);
				for (int c = 0; c < ColorsPerGrid; c++)
				{
					var button = new GameObject("ColorButton" + (g * ColorsPerGrid + c));
					button.transform.SetParent(palette.grids[g].transform, false);
					button.AddComponent<ColorPalletButton>().colorNum = (uint)(g * ColorsPerGrid + c);
					palette.colorButton[g * ColorsPerGrid + c] = button.AddComponent<UIButton>();
				}
			}

			TypewriterEffectControl opening = regist.tEC;
			opening.rCS = regist;
			opening.oL0 = regist.openingLabel0;
			opening.oL1 = regist.openingLabel1;
			opening.tE0 = regist.openingLabel0.gameObject.AddComponent<TypewriterEffect>();
			opening.tE1 = regist.openingLabel1.gameObject.AddComponent<TypewriterEffect>();
			EventDelegate.Set(opening.tE0.onFinished, regist.OnFinishedTypeWrite);
			EventDelegate.Set(opening.tE1.onFinished, opening.TecFinish);
			regist.openingLabel0.gameObject.SetActive(false);
			regist.openingLabel1.gameObject.SetActive(false);

			foreach (TweenAlpha fade in new[] { regist.visitFade, regist.chocoFade })
			{
				fade.from = 0f;
				fade.to = 1f;
				fade.enabled = false;
				fade.gameObject.SetActive(false);
			}
			EventDelegate.Set(regist.visitFade.onFinished, regist.OnFinishVisitFade);
			EventDelegate.Set(regist.chocoFade.onFinished, regist.OnFinishChocoFade);

			foreach (GameObject panel in new[] { regist.welcomePanel, regist.termsPanel, regist.nameInputPanel, regist.completePanel, regist.WaterPanel,
				regist.privacyPolicyPopupPanel, regist.termsPopupPanel, regist.panelModal, regist.chocoRobo, regist.chocoBaloon })
			{
				panel.SetActive(false);
			}
		}
	}
}
