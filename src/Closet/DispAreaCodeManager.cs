/*
 * Keeps a list of DispCodeManager items placed in one scroll grid, and adds them, turns their
 * loading rings on, hides or shows them, and clears them together. init must run first, because
 * the list is null until then. setFlag is true from EnableLoadingRings until the next init or
 * ClearDisp.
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
    public class DispAreaCodeManager : MonoBehaviour
    {
        public UIGrid dispGrid = null;							//アバタースクロールセンタリング用
        public UIDragScrollView uiDragScrollView;				//アバタースクロールコントロール
        public int page;
        /// <summary>
        /// アバター供給元
        /// </summary>
        public List<DispCodeManager> dispCodeManager = null;

        public bool setFlag = false;

		/// <summary>
		/// 初期化
		/// </summary>
		public void init()
        {
            dispCodeManager = new List<DispCodeManager>();
			setFlag = false;
		}

		/// <summary>
		/// クロゼットの表示とデータ管理
		/// </summary>
		public void SetDisp(DispCodeManager dm)
        {
            dispCodeManager.Add(dm);
            // Parents the item under the grid so the grid lays it out with the others.
            dispGrid.AddChild(dm.gameObject.transform);
        }

		/// <summary>
		/// ロードリングのオンコントロール
		/// </summary>
		public void EnableLoadingRings()
        {
			setFlag = true;
			for (int i = 0; i < dispCodeManager.Count; i++)
            {
                dispCodeManager[i].loadingRings.SetActive(true);
            }
        }

        /// <summary>
        /// 表示物の破棄
        /// </summary>
        public void ClearDisp()
        {
            for(int i = 0; i < dispCodeManager.Count; i++)
            {
                // Each item resets its own frame, delete mark and loaded avatar before the list
                // drops it; the items stay parented under the grid.
                dispCodeManager[i].ClearDisp();
            }
            dispCodeManager.Clear();
			setFlag = false;
		}

		/// <summary>
		/// ぴょんの有効/無効のコントロール（バグ対策）
		/// </summary>
		public void EnableDisp(bool isEnable)
        {
            for (int i = 0; i < dispCodeManager.Count; i++)
            {
                dispCodeManager[i].gameObject.SetActive(isEnable);
            }
        }
    }
}
