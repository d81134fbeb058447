/*
 * Holds references for the registration screen's set and item scroll views; its only method,
 * ItemScrollPage, centers the item scroll view on the page that holds a given item index.
 */
using UnityEngine;



using UnitySlideCellScrollView;

namespace Regist
{
    public class DispScrollControl : MonoBehaviour
    {

        public RegistControlScript rCS;

        public UIScrollView setScrollView;
        public UIScrollView itemScrollVIew;

        public UICenterOnChild setCenterOnChild;
        public UICenterOnChild itemCenterOnChild;

        public GameObject[] setDisps;
        public GameObject[] itemDisps;

        public UIButton[] setButton;
        public UIButton[] itemButton;

        public GameObject setSelectedCursor;
        public GameObject itemSelectedCursor;

        public int setPage;
        public int setPageCount;
        public int itemPage;
        public int itemPageCount;

        public uint setSelected;
        public uint itemSelected;

        /// <summary>
        /// Pages hold eight items each. Index 13 centers itemDisps[1] and index 20 centers
        /// itemDisps[2]. Any index of 24 or more centers itemDisps[3], and a negative index falls
        /// to itemDisps[0].
        /// </summary>
        public void ItemScrollPage(int index)
        {
            if (index < 8)
            {
                itemCenterOnChild.CenterOn(itemDisps[0].transform);
            }
            else if (index < 16)
            {
                itemCenterOnChild.CenterOn(itemDisps[1].transform);
            }
            else if (index < 24)
            {
                itemCenterOnChild.CenterOn(itemDisps[2].transform);
            }
            else
            {
                itemCenterOnChild.CenterOn(itemDisps[3].transform);
            }
        }


    }
}
