/*
 * Stand-in for the Closet scene file's inspector data, which is not part of the source: the
 * category buttons and their subcategories, the avatars inside the carousel's panels, the palette
 * and face-move buttons, the code, sort, save, menu (opener, its three and its close button, with
 * the menu's fade) and post-area buttons (to Note, back, to Room) with their numbers, the modal
 * that starts hidden, and the `closet` reference every button holds. Taps are left to the
 * Player's `call` command.
 */
using Closet;
using UnityEngine;

namespace Player
{
	public class ClosetSceneData : MonoBehaviour
	{
		static readonly string[][] ItemCategories = { new[] { "0001", "" }, new[] { "0101", "" }, new[] { "0201", "" }, new[] { "0301", "0302" }, new[] { "0401", "0402" }, new[] { "0501", "" }, new[] { "0601", "" }, new[] { "0701", "" }, new[] { "0801", "" }, new[] { "0901", "" }, new[] { "1001", "1002" }, new[] { "1101", "" } };
		static readonly string[] FaceCategories = { "7001", "7002", "7003", "7004", "7005", "7007", "7010" };

		void Awake()
		{
			var closet = FindObjectOfType<Closet.Closet>();
			closet.gameObject.AddComponent<UIRoot>();

			Categories(closet, closet.ItemCategoryPanel, closet.btnCategoryItem0, ItemCategories);
			Categories(closet, closet.FaceCategoryPanel, closet.btnCategoryFace0, System.Array.ConvertAll(FaceCategories, s => new[] { s, "" }));

			AvatarTweenManager carousel = closet.avatarTweenManager;
			carousel.closet = closet;
			SmileAvatar.SmileAvatarManager[] avatars = { closet.smileAvatarManager0, closet.smileAvatarManager1, closet.smileAvatarManager2, closet.smileAvatarManager3 };
			UIPanel[] panels = { carousel.avatarPanel0, carousel.avatarPanel1, carousel.avatarPanel2, carousel.avatarPanel3 };
			for (int i = 0; i < 4; i++)
			{
				Destroy(carousel.transform.Find("smileAvatarManager" + i).gameObject);
				avatars[i].transform.SetParent(panels[i].transform, false);
				var tap = avatars[i].gameObject.AddComponent<BtnAvatar>();
				tap.avatarTweenManager = carousel;
				tap.smileAvatarManager = avatars[i];
				tap.idx = i;
			}
			carousel.smileAvatarManager0 = avatars[0];
			carousel.smileAvatarManager1 = avatars[1];
			carousel.smileAvatarManager2 = avatars[2];
			carousel.smileAvatarManager3 = avatars[3];

			closet.btnAvatarDisp.closet = closet;
			closet.btnModeChange.gameObject.AddComponent<BtnModeChange>().closet = closet;
			closet.btnModeChange.gameObject.AddComponent<UISprite>();
			closet.btnSave.gameObject.AddComponent<BtnSave>().closet = closet;
			closet.btnCode.gameObject.AddComponent<BtnCodeMenu>().closet = closet;
			for (int status = 1; status <= 2; status++) Add<BtnCodeMenu>(closet.CodeBar, "BtnCodeMenu" + status, b => { b.closet = closet; b.status = status; });
			closet.btnCodeClose.gameObject.AddComponent<BtnCodeClose>().closet = closet;

			ColorPalletManager palette = closet.colorPalletManager;
			palette.uICenterOnChild.transform.SetParent(palette.uIScrollView.transform, false);
			foreach (GameObject grid in new[] { palette.grid0, palette.grid1, palette.grid2 }) grid.transform.SetParent(palette.uICenterOnChild.transform, false);
			BtnColorChange[] pallets = closet.colorPalletManager.GetComponentsInChildren<BtnColorChange>(true);
			for (int i = 0; i < pallets.Length; i++)
			{
				pallets[i].closet = closet;
				pallets[i].idx = int.Parse(pallets[i].name.Substring("pallet".Length));
				pallets[i].transform.SetParent((i < 8 ? closet.colorPalletManager.grid0 : i < 16 ? closet.colorPalletManager.grid1 : closet.colorPalletManager.grid2).transform, false);
			}
			closet.colorGrid1 = closet.colorPalletManager.grid1;
			closet.colorGrid2 = closet.colorPalletManager.grid2;
			Add<BtnColorArrow>(closet.colorPalletManager.btnColorLeft, null, b => { b.colorPalletManager = closet.colorPalletManager; b.nextPage = -1; });
			Add<BtnColorArrow>(closet.colorPalletManager.btnColorRight, null, b => { b.colorPalletManager = closet.colorPalletManager; b.nextPage = 1; });

			// position 0 is the middle (SetFaceMoveEnable greys out the button of the current one)
			Common.CommonButton[] moves = { closet.faceMoveMiddle, closet.faceMoveUp, closet.faceMoveDown };
			for (int i = 0; i < 3; i++)
			{
				moves[i].transform.SetParent(closet.faceMove.transform, false);
				Add<BtnFaceMove>(moves[i].gameObject, null, b => { b.closet = closet; b.idx = i; });
			}

			for (int status = 0; status <= 1; status++) Add<BtnSortExec>(closet.btnSort, "BtnSortExec" + status, b => { b.closet = closet; b.status = status; b.thisBtn = b.gameObject.AddComponent<Common.CommonButton>(); b.sound = b.gameObject.AddComponent<UIPlaySound>(); });
			BtnSortExec[] sorts = closet.btnSort.GetComponentsInChildren<BtnSortExec>(true);
			sorts[0].anotherBtn = sorts[1].thisBtn;
			sorts[1].anotherBtn = sorts[0].thisBtn;

			Add<BtnBack>(closet.ContainerTop, "BtnBack", b => b.closet = closet);
			// the menu's background fades in on opening; its close button fades it out, and the fade's end hides it and the modal
			UISprite menuBg = closet.popList.AddComponent<UISprite>();
			TweenScale grow = closet.popList.AddComponent<TweenScale>();
			TweenAlpha fade = closet.popList.AddComponent<TweenAlpha>();
			fade.from = 0f;
			Add<BtnWindowOpen>(closet.ContainerTop, "BtnWindowOpen", b => { b.closet = closet; b.tweenScale = grow; b.tweenAlpah = fade; });
			for (int idx = 0; idx < 3; idx++) Add<BtnMenu>(closet.popList, "BtnMenu" + idx, b => b.btnIdx = idx);
			Add<BtnClose>(closet.popList, "BtnClose", b =>
			{
				b.closet = closet;
				b.tweenScale = grow;
				b.tweenAlpah = fade;
				b.targetObj = closet.popList;
				b.modalPanel = closet.panelModal;
				b.spriteBg = menuBg;
				EventDelegate.Set(fade.onFinished, b.OnFinishedFade);
			});
			closet.panelModal.SetActive(false);
			Add<BtnPostBack>(closet.ContainerBottom2, "BtnPostBack", b => b.closet = closet);
			Add<BtnPostClose>(closet.ContainerBottom2, "BtnPostClose", null);
			Add<BtnMoveNote>(closet.ContainerBottom2, "BtnMoveNote", b => b.closet = closet);
			closet.ContainerBottom2.SetActive(false);
			closet.ContainerTop2.SetActive(false);
		}

		static void Categories(Closet.Closet closet, GameObject panel, BtnCategory first, string[][] subcategories)
		{
			for (int i = 0; i < subcategories.Length; i++)
			{
				BtnCategory button = i == 0 ? first : Instantiate(first.gameObject).GetComponent<BtnCategory>();
				button.name = "BtnCategory" + subcategories[i][0];
				button.transform.SetParent(panel.transform, false);
				button.closet = closet;
				button.subCategory1 = subcategories[i][0];
				button.subCategory2 = subcategories[i][1];
			}
		}

		/// <summary>
		/// A button component on the object, or on a new child of that name.
		/// </summary>
		static void Add<T>(GameObject parent, string name, System.Action<T> set) where T : MonoBehaviour
		{
			GameObject go = parent;
			if (name != null)
			{
				go = new GameObject(name);
				go.transform.SetParent(parent.transform, false);
			}
			T button = go.AddComponent<T>();
			set?.Invoke(button);
		}
	}
}
