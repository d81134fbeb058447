/*
 * Drives a paged color palette of 24 buttons in three grids of eight, with the scroll view
 * centering one grid per page. initData must run before setColor, because it fills the pallets and
 * grids arrays from the inspector fields. setColor paints one button per color, hides the rest,
 * marks the selection and moves to that page. After that, nowPage follows arrow steps through
 * ChangePage and swipes through CheckPage, and SetArrow shows each arrow only where a further page
 * exists.
 */
namespace Closet
{
	using UnityEngine;
	using Common;

	/// <summary>
	/// ColorPallete
	/// </summary>
	public class ColorPalletManager : MonoBehaviour
	{
		public UIScrollView uIScrollView = null;
		public UICenterOnChild uICenterOnChild = null;
		public GameObject btnColorLeft;
		public GameObject btnColorRight;
		public GameObject grid0;
		public GameObject grid1;
		public GameObject grid2;
		GameObject[] grids;

		public BtnColorChange pallet0;
		public BtnColorChange pallet1;
		public BtnColorChange pallet2;
		public BtnColorChange pallet3;
		public BtnColorChange pallet4;
		public BtnColorChange pallet5;
		public BtnColorChange pallet6;
		public BtnColorChange pallet7;
		public BtnColorChange pallet8;
		public BtnColorChange pallet9;
		public BtnColorChange pallet10;
		public BtnColorChange pallet11;
		public BtnColorChange pallet12;
		public BtnColorChange pallet13;
		public BtnColorChange pallet14;
		public BtnColorChange pallet15;
		public BtnColorChange pallet16;
		public BtnColorChange pallet17;
		public BtnColorChange pallet18;
		public BtnColorChange pallet19;
		public BtnColorChange pallet20;
		public BtnColorChange pallet21;
		public BtnColorChange pallet22;
		public BtnColorChange pallet23;
		public BtnColorChange[] pallets;
		public GameObject spriteClorSelect;
		int page;
		int nowPage;
		public int selectIdx;

		public void Start()
		{
			uICenterOnChild.onCenter = CheckPage;
		}

		public void initData()
		{
			pallets = new BtnColorChange[24] {pallet0,pallet1,pallet2,pallet3,pallet4,pallet5,pallet6,pallet7,pallet8,pallet9,pallet10,pallet11,pallet12,pallet13,pallet14,pallet15,pallet16,pallet17,pallet18,pallet19,pallet20,pallet21,pallet22,pallet23};
			grids = new GameObject[3] { grid0,grid1,grid2};
		}

		public void setColor(Color[] colors,int selectIdx)
		{
			// Last page index at eight colors per page: 20 colors gives ceil(2.5) - 1 = 2, and 8
			// colors gives 0.
			page = Mathf.CeilToInt(colors.Length / 8f) - 1;
			nowPage = 0;
			for (int i = 0; i < pallets.Length; i++)
			{
				if (i < colors.Length)
				{
					pallets[i].gameObject.SetActive(true);
					UISprite sprite = pallets[i].uiSprite;
					CommonButton button = pallets[i].commonButton;
					Color color = colors[i];
					pallets[i].commonButton.defaultColor = color;
					sprite.color = color;
					button.hover = color;
				}
				else
				{
					pallets[i].gameObject.SetActive(false);
				}
			}
			uIScrollView.ResetPosition();
			btnColorLeft.SetActive(false);
			btnColorRight.SetActive(true);
			setColorSelect(selectIdx);
			// nowPage was just reset to 0 and ChangePage adds to it, so this lands on the
			// selection's page; selectIdx 10 gives floor(1.25) = 1.
			ChangePage(Mathf.FloorToInt(selectIdx / 8f));
		}

		public void ChangePage(int idx)
		{
			nowPage = nowPage + idx;
			uIScrollView.centerOnChild.CenterOn(grids[nowPage].transform);
			SetArrow();
		}

		public void CheckPage(GameObject centerObj)
		{
			// The page comes from the last character of the centered object's name, so each grid's
			// name must end in its one-digit index.
			nowPage = int.Parse(centerObj.name.Substring(centerObj.name.Length-1,1));
			SetArrow();
		}

		void SetArrow()
		{
			// With a single page, page is 0 and both arrows are hidden.
			if (nowPage == page)
			{
				btnColorLeft.SetActive(page > 0);
				btnColorRight.SetActive(false);
			}
			else if( nowPage == 0)
			{
				btnColorLeft.SetActive(false);
				btnColorRight.SetActive(true);
			}
			else
			{
				btnColorLeft.SetActive(true);
				btnColorRight.SetActive(true);
			}
		}


		public void setColorSelect(int idx)
		{
			selectIdx = idx;
			spriteClorSelect.transform.parent = pallets[idx].gameObject.transform;
			spriteClorSelect.transform.localPosition = Vector3.zero;
		}

	}
}
