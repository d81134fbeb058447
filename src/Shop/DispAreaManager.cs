/*
 * Builds the shop's paged item area and fills it once. InitArea counts the pages, reuses the
 * existing area as page 0 and clones it under the scroll view for each further page. ActiveArea
 * then gives each slot its item data and hides unused slots. On every call, it resets scrolling
 * and decrements the shop's readyFlag.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Shop
{
    using Common;
    using Data;

    public class DispAreaManager : MonoBehaviour
    {
        public int pageCnt;
        public GameObject scrollView;
        public GameObject dispArea;
        public List<ShopItemData> shopItemDatas;
        public UIScrollView uiScrollView;

        int totalPage;
        DispManager[] dispManagers;

        bool loadFlag;

        public void InitArea()
        {
            loadFlag = false;

            // At least one page even with no items. Example: 13 items at 6 per page give
            // ceil(2.17) = 3 pages.
            totalPage = Mathf.Max(1, Mathf.CeilToInt((float)shopItemDatas.Count / (float)pageCnt));
            dispManagers = new DispManager[totalPage];

            dispManagers[0] = dispArea.GetComponent<DispManager>();
            for (int i = 1; i < totalPage; i++)
            {
                GameObject obj = NGUITools.AddChild(scrollView, dispArea);
                dispManagers[i] = obj.GetComponent<DispManager>();
                // Each clone sits 640 units right of the previous page.
                dispManagers[i].transform.SetLocalPositionXY(dispManagers[i - 1].transform.localPosition.x + 640, dispManagers[i - 1].transform.localPosition.y);
            }
        }

        public void ActiveArea(Shop shop)
        {
            gameObject.SetActive(true);
            if (!loadFlag)
            {
                for (int page = 0; page < totalPage; page++)
                {

                    for (int cnt = 0; cnt < pageCnt; cnt++)
                    {
						// Example: with 13 items at 6 per page, page 2 slot 1 is index 13 and gets
						// hidden.
						int index=(page*pageCnt)+cnt;
						if(index<shopItemDatas.Count){
							dispManagers[page].shopItem[cnt].InitData(shopItemDatas [index]);
						}else{
							dispManagers[page].shopItem[cnt].gameObject.SetActive(false);
						}
                    }

                }
                loadFlag = true;
            }
            uiScrollView.ResetPosition();
            // Runs on every call, including repeats that skip loading.
            shop.readyFlag--;
        }

      
    }
}
