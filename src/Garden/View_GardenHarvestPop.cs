/*
 * Shows the harvest result as a popup listing crop items, with each item's sprite loaded
 * asynchronously through GardenData. When there is more than one item and
 * ProbabilityCalclator.Lottery(30) succeeds, the last item is held back and revealed after a smoke
 * animation, with its sparkle flag set. The purchase flag selects the harvest text and decides
 * whether the star-bonus label is shown. Closing plays an animation under an input lock, then runs
 * the callback and destroys the popup.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Data;

namespace Garden
{
	public class View_GardenHarvestPop : ViewBase
	{
		[SerializeField]
		private UIGrid grid;

		private Action m_didClose;
		private GardenData m_data;
		private bool m_bPurchase;

		public void Init(GardenData data, ItemData[] itemList, ItemData[] bonusList, Sprite sptTitle, Action didClose = null, bool bPurchase = false)
		{
			m_data = data;
			m_didClose = didClose;
			m_bPurchase = bPurchase;

			GetScript<UI2DSprite>("SpriteTitle").sprite2D = sptTitle;
			GetScript<UI2DSprite>("SpriteTitle").depth = 3;
			GetScript<UI2DSprite>("SpriteTitle").MakePixelPerfect();
			// The purchase flag chooses between the two harvest messages defined in GardenDefine.
			GetScript<UILabel>("SpriteBg/HarvestLabel").text = (bPurchase) ? GardenDefine.POP_HERVEST_3TIMES : GardenDefine.POP_HERVEST;
			if (bonusList != null && bonusList.Length > 0)
			{
				// Only the first bonus entry's count appears in the star text.
				GetScript<UILabel>("SpriteBg/StarLabel").text = "+星のつぶ" + bonusList[0].count + "個ボーナスGET！";
			}

			// UI Event
			EventDelegate.Add(GetScript<UIButton>("BtnClose").onClick, DidTapClose);
			
			
			if (itemList.Length > 1 && ProbabilityCalclator.Lottery(30))
			{
				CreateListWithEffect(itemList);
			}
			else
			{
				CreateList(itemList);
				GetScript<UILabel>("SpriteBg/StarLabel").gameObject.SetActive(m_bPurchase);
			}
		}
		
		private void CreateListWithEffect(ItemData[] itemList)
		{
			// Copies all but the last element; with 4 items, items 0 to 2 are shown first and item
			// 3 is revealed after the smoke.
			var copiedList = new ItemData[itemList.Length - 1];
			System.Array.Copy(itemList, copiedList, itemList.Length - 1);
			StartCoroutine(PlayCreateEffect(copiedList, itemList[itemList.Length - 1]));
		}

		private IEnumerator PlayCreateEffect(ItemData[] showList, ItemData maxRarityItem)
		{
			// The close button stays hidden for the whole reveal, so the popup cannot be closed
			// mid-sequence.
			GetScript<UIButton>("BtnClose").gameObject.SetActive(false);

			yield return StartCoroutine(CreateListProc(showList, true));

			yield return new WaitForSeconds(1.2f);

			var anim = GetScript<UISpriteAnimation>("SmokeEffectAnim");
			anim.gameObject.SetActive(true);
			anim.Play();

			yield return new WaitForSeconds(1.4f);

			var listItemList = grid.GetComponentsInChildren<ListItem_GardenCrop>(true);
			foreach (var item in listItemList)
			{
				// Items created with the effect had their count text hidden; it is turned on now
				// that the smoke is playing.
				item.IsDispText = true;
			}
			
			GameObject go = GameObjectEx.LoadAndCreateObject("Prefabs/Garden/ListItem_GardenCrop", grid.gameObject);
			ListItem_GardenCrop com = go.GetOrAddComponent<ListItem_GardenCrop>();
			com.IsDispKira = true;

			m_data.LoadCropSpriteList(maxRarityItem.item_id, (Sprite spt) =>
			{
				// The revealed item's count and sprite are filled in when its sprite load calls
				// back, which may be after Reposition.
				com.Init("×" + maxRarityItem.count.ToString(), spt);
			});
			
			grid.Reposition();

			while (anim.isPlaying)
			{
				yield return null;
			}

			anim.gameObject.SetActive(false);
			GetScript<UILabel>("SpriteBg/StarLabel").gameObject.SetActive(m_bPurchase);
			GetScript<UIButton>("BtnClose").gameObject.SetActive(true);
		}

		private void CreateList(ItemData[] itemList)
		{
			StartCoroutine(CreateListProc(itemList));
		}

		private IEnumerator CreateListProc(ItemData[] itemList, bool bEffect = false)
		{
			// bLoad serialises creation: each iteration waits until the previous item's sprite
			// callback clears it, so items are created one at a time in order.
			bool bLoad = false;
			for (var i = 0; i < itemList.Length; i++)
			{
				while (bLoad)
				{
					yield return null;
				}

				bLoad = true;
				GameObject go = GameObjectEx.LoadAndCreateObject("Prefabs/Garden/ListItem_GardenCrop", grid.gameObject);
				ListItem_GardenCrop com = go.GetOrAddComponent<ListItem_GardenCrop>();
				// Copied into a local so each callback captures its own item rather than the loop
				// variable.
				ItemData itemData = itemList[i];
				
				m_data.LoadCropSpriteList(itemData.item_id, (Sprite spt) =>
				{
					com.Init("×" + itemData.count.ToString(), spt);
					// In effect mode the count text starts hidden and is switched on later in
					// PlayCreateEffect.
					com.IsDispText = !bEffect;
					bLoad = false;
				});
			}

			grid.Reposition();
		}

		#region UIEvent

		// ボタン実行：閉じる
		private void DidTapClose()
		{
			StartCoroutine("CloseAnimation");
		}
		#endregion

		#region AnimationPlay
		IEnumerator CloseAnimation()
		{
			LockInputManager.SharedInstance.IsLock = true;
			var anim = GetComponent<Animation>();
			anim.Play("anim_close_pop");
			while (anim.isPlaying)
			{
				yield return null;
			}

			if (m_didClose != null)
			{
				m_didClose();
			}

			GameObject.Destroy(gameObject);
			LockInputManager.SharedInstance.IsLock = false;
		}
		#endregion
	}
}
