/*
 * Keeps a list of DispManager items in one scroll grid, like the code display area. It also wires
 * each added item's drag control back to this area and takes items out of the grid on clear. init
 * must run before SetDisp, because gm and the list are assigned there.
 */
namespace Closet
{
	using Common;
	using Data;
	using System.Collections.Generic;
	using Enum;
	using UnityEngine;

	/// <summary>
	/// DispAreaManager
	/// </summary>
	public class DispAreaManager : MonoBehaviour
	{
		public GameObject gm;
		public UIGrid dispGrid = null;							//アバタースクロールセンタリング用
		public UIDragScrollView uiDragScrollView = null;		//アバタースクロールコントロール
		public UIWidget uiWiget;
		public int page;
		public int pageCnt;
		public string subCategory;

		/// <summary>
		/// アバター供給元
		/// </summary>
		public List<DispManager> dispManager = null;

		public ItemScrollControl itemScrollControl = null;		//アバタースクロールコントロール

		public bool setFlag = false;

		/// <summary>
		/// 初期化
		/// </summary>
		public void init()
		{
			gm = gameObject;
			dispManager = new List<DispManager>();
			setFlag = false;
		}

		/// <summary>
		/// クロゼットの表示とデータ管理
		/// </summary>
		public void SetDisp(DispManager dm)
		{
			// Each item's drag handler gets this area's closet and centering, with this area as
			// its target, so dragging over any item can ask the closet to create more displays
			// here.
			dm.itemScrollControl.closet = itemScrollControl.closet;
			dm.itemScrollControl.dispAreaManager = this;
			dm.itemScrollControl.uiCenterOnChild = itemScrollControl.uiCenterOnChild;
			dispManager.Add(dm);
			dispGrid.AddChild(dm.gm.transform);
		}

		/// <summary>
		/// ロードリングのオンコントロール
		/// </summary>
		public void EnableLoadingRings()
		{
			setFlag = true;
			for (int i = 0; i < dispManager.Count; i++)
			{
				dispManager[i].loadingRings.SetActive(true);
			}
		}

		/// <summary>
		/// 表示物の破棄
		/// </summary>
		public void ClearDisp()
		{
			for (int i = 0; i < dispManager.Count; i++)
			{
				// Reparenting to this area's parent takes the item out of the grid; its sprite is
				// dropped and it is left inactive.
				dispManager[i].gm.transform.parent = gm.transform.parent;
				dispManager[i].dispSp.sprite2D = null;
				dispManager[i].gm.SetActive(false);
			}
			dispManager.Clear();
			setFlag = false;
		}

		/// <summary>
		/// ぴょんの有効/無効のコントロール（バグ対策）
		/// </summary>
		public void EnableDisp(bool isEnable)
		{
			for (int i = 0; i < dispManager.Count; i++)
			{
				dispManager[i].gm.SetActive(isEnable);
			}
		}
	}
}
