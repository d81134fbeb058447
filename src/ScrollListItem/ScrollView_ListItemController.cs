/*
 * Keeps a scrolling list in three recycled UITable blocks arranged as a ring, so that only the
 * three most recent batches of items stay alive. When a drag ends, the code checks two anchor
 * widgets that sit on list items and raises OnScrollUp or OnScrollDown. ListItemToTable takes a
 * batch of items and picks the ring slot for the current direction. It then destroys that slot's
 * old items, fills and stacks the table above or below its neighbour, and moves the anchors onto
 * the new items. Init must run before any other call, and DisposeListItem returns everything to
 * the empty starting state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Common;


namespace ScrollListItem
{
    public class ScrollView_ListItemController : ViewBase
    {
        /// <summary>
        /// Both events start with an empty handler, so ScrollViewControl can invoke them without a
        /// null check.
        /// </summary>
        public event Action OnScrollUp = () => { };
        public event Action OnScrollDown = () => { };

        #region Field
        /// <summary>
        /// World-space y threshold for the up anchor; the down anchor is compared against its
        /// negative.
        /// </summary>
        readonly float POS_Y_LOAD = 0.38f;
        private bool scrollDownFlag = false; //スクロール下方向ならtrue、上方向ならfalse
        private bool preScrollDownFlag = false; //前回のscrollDownFlag

        /// <summary>
        /// Running total of items passed to ListItemToTable since the last DisposeListItem; it is
        /// not reduced when a recycled table's items are destroyed.
        /// </summary>
        public int listItemCount { get; private set; }

        /// <summary>
        /// Ring index, 0 to 2, of the most recently filled table.
        /// </summary>
        private int num_table = 0;
        /// <summary>
        /// Ring index of the top table, where RepositionTable starts stacking.
        /// </summary>
        private int num_topTable = 0;

        //ScrollView
        private UIScrollView scrollView;

        //Tableの管理
        private List<UITable_ListItemController> table;

        //リストの管理
        private List<List<IScrollListItem>> list;


        private UIWidget upAnchor;

        private UIWidget downAnchor;


        //Prefab用
        private UIWidget scrollViewContainer;

        #endregion



        #region 初期化

        /// <summary>
        /// With scrollDownFlag true and preScrollDownFlag false, the first ListItemToTable fills
        /// table 0 without advancing.
        /// </summary>
        public void Init()
        {
            InitList();
            scrollDownFlag = true;


            scrollView = GetComponent<UIScrollView>();

            upAnchor = this.GetScript<UIWidget>("UpAnchor");
            downAnchor = this.GetScript<UIWidget>("DownAnchor");


            scrollViewContainer = this.GetScript<UIWidget>("ScrollViewContainer");

            InitUITableList();
            scrollView.onDragFinished = () =>
            {
                ScrollViewControl();
            };
        }



        /// <summary>
        /// UIインスタンスのGetScript
        /// </summary>
        void InitUITableList()
        {
            table = new List<UITable_ListItemController>();

            // Exactly three tables, Table0 to Table2, matching the three lists and the wrap-around
            // in NumPlus and NumMinus.
            for (int i = 0; i < 3; i++)
            {
                table.Add(this.GetScript<UITable_ListItemController>("Table" + i));
                table[i].Init();
            }
        }

        /// <summary>
        /// リストマネージャーの初期化
        /// </summary>
        void InitList()
        {
            list = new List<List<IScrollListItem>>();
            for (int i = 0; i < 3; i++)
            {
                list.Add(new List<IScrollListItem>());
            }
        }
        #endregion

        /// <summary>
        /// The upward check runs first, so if both anchors are past their thresholds only
        /// OnScrollUp fires; if neither is, the direction flag stays as it was.
        /// </summary>
        void ScrollViewControl()
        {
            //上方向ロードのアンカーがPOSION_Y_LOAD以下なら
            if (upAnchor.transform.position.y < POS_Y_LOAD)
            {
                scrollDownFlag = false;
                OnScrollUp();
                //ロード下方向ロードのアンカーが-POSION_Y_LOAD以上なら
            }
            else if (downAnchor.transform.position.y > -POS_Y_LOAD)
            {
                scrollDownFlag = true;
                OnScrollDown();
            }

        }


        #region IDataLoadの内容
        /// <summary>
        /// ListItemのリストをTable
        /// </summary>
        /// <param name="paramList"></param>
        public void ListItemToTable(List<IScrollListItem> paramList, bool first = false)
        {
            // The slot advances only when the direction matches the previous load; on the first
            // load after a reversal the same table is refilled. Example: three downward loads fill
            // 0, 1, 2, a fourth wraps to 0, and a following upward load keeps 0.
            if (scrollDownFlag == false)
            {
                num_table = preScrollDownFlag ? num_table : NumMinus(num_table);
            }
            else
            {
                num_table = preScrollDownFlag ? NumPlus(num_table) : num_table;
            }

            Debug.Log("preScrollDownFlag:" + preScrollDownFlag);
            preScrollDownFlag = scrollDownFlag;

            // Anchors go back under this object first, since they may be children of the items
            // destroyed below and would be destroyed with them.
            upAnchor.transform.parent = this.transform;
            downAnchor.transform.parent = this.transform;

            for (int i = 0; i < list[num_table].Count; i++)
            {
                Destroy(list[num_table][i].ListItemGameObject);
            }

            // A fresh list is stored because SetTable clears the list it held before, which is the
            // old list object for this slot.
            list[num_table] = new List<IScrollListItem>();
            list[num_table].AddRange(paramList);

            table[num_table].SetTable(list[num_table]);
            // Going down, the table is placed at the previous slot's nextPosY, directly below it;
            // going up, its y is the next slot's y plus its own height, directly above. SetTable
            // has already set that height.
            table[num_table].transform.SetLocalPositionXY(0, scrollDownFlag ? table[NumMinus(num_table)].nextPosY : table[NumPlus(num_table)].transform.localPosition.y + table[num_table].height);



            if (scrollDownFlag)
            {
                int anchorSet = 0;
                // Going down, the slot two steps back is the top-most table; during the first
                // loads, while it is empty, the top falls back to the nearest filled table.
                if (list[NumMinus(NumMinus(num_table))].Count == 0)
                {
                    if (list[NumMinus(num_table)].Count == 0)
                    {
                        anchorSet = num_table;
                    }
                    else
                    {
                        anchorSet = NumMinus(num_table);
                    }
                }
                else
                {
                    anchorSet = NumMinus(NumMinus(num_table));
                }

                // Indexes the middle item (for example index 5 of 10), so paramList must not be
                // empty; when first is set, the up anchor goes on the batch's first item.
                upAnchor.transform.parent = list[first ? num_table : anchorSet][first ? 0 : list[anchorSet].Count / 2].ListItemGameObject.transform;
                upAnchor.transform.localPosition = Vector3.zero;


                downAnchor.transform.parent = list[num_table][list[num_table].Count / 2].ListItemGameObject.transform;
                downAnchor.transform.localPosition = Vector3.zero;

                num_topTable = anchorSet;
            }
            else
            {
                int anchorSet = 0;


                // Mirror of the downward case: two slots ahead is the bottom-most table.
                if (list[NumPlus(NumPlus(num_table))].Count == 0)
                {
                    if (list[NumPlus(num_table)].Count == 0)
                    {
                        anchorSet = num_table;
                    }
                    else
                    {
                        anchorSet = NumPlus(num_table);
                    }
                }
                else
                {
                    anchorSet = NumPlus(NumPlus(num_table));
                }

                upAnchor.transform.parent = list[num_table][first ? 0 : list[num_table].Count / 2].ListItemGameObject.transform;
                upAnchor.transform.localPosition = Vector3.zero;

                downAnchor.transform.parent = list[anchorSet][list[anchorSet].Count / 2].ListItemGameObject.transform;
                downAnchor.transform.localPosition = Vector3.zero;

                num_topTable = num_table;
            }

            // A table taller than 1000 units hides the container; DisposeListItem shows it again.
            if (table[num_table].height > 1000)
            {
                scrollViewContainer.gameObject.SetActive(false);
            }

            listItemCount += paramList.Count;
            Debug.Log("num_Table" + num_table + ", num_topTable:" + num_topTable);
        }

        /// <summary>
        /// Does nothing when the latest table is empty.
        /// </summary>
        public void SetAnchorBottom()
        {
            if (list[num_table].Count > 0)
            {
                downAnchor.transform.parent = list[num_table][list[num_table].Count - 1].ListItemGameObject.transform;
                downAnchor.transform.localPosition = Vector3.zero;
            }
        }

        /// <summary>
        /// スクロールビューが再配置される時にTableの位置を再配置
        /// ListItemが入れ替わった時、ListItemの高さが変わった時に必要
        /// </summary>
        public void RepositionTable()
        {
            // The first table keeps its y and each following one sits at the previous one's
            // nextPosY. Heights are recomputed synchronously before use. Example: top at y 0 with
            // height 400 puts the next at -400.
            int num = num_topTable;
            for (int i = 0; i < table.Count; i++)
            {
                table[num].RepositionTable();
                table[num].transform.SetLocalPositionXY(0, i == 0 ? table[num].transform.localPosition.y : table[NumMinus(num)].nextPosY);
                num = NumPlus(num);
            }

        }

        public IEnumerator RepositionScrollView()
        {
            yield return null;
            scrollView.ResetPosition();
        }

        #endregion

        /// <summary>
        /// Anchors are detached before any item is destroyed, and the flags are reset so the next
        /// load fills table 0 downward.
        /// </summary>
        public IEnumerator DisposeListItem()
        {
            //ListItemManagerの状態初期化
            scrollDownFlag = true;
            preScrollDownFlag = false;

            //アンカーの初期化
            upAnchor.transform.parent = this.transform;
            downAnchor.transform.parent = this.transform;

            num_table = 0;
            num_topTable = 0;
            listItemCount = 0;

            yield return new WaitForEndOfFrame();

            // LIstItemを破棄
            for (int i = 0; i < list.Count; i++)
            {
                for (int j = 0; j < list[i].Count; j++)
                {
                    Destroy(list[i][j].ListItemGameObject);
                }
                list[i].Clear();
                // Restores the table's starting position; lists and tables share indices 0 to 2.
                table[i].ResetTable();
            }

            Debug.Log("Dispose table[0].transform.localPos:" + table[0].transform.localPosition);
            scrollViewContainer.gameObject.SetActive(true);
            scrollView.ResetPosition();
        }

        /// <summary>
        /// NumPlus maps 2 to 0 and NumMinus maps 0 to 2; other values move by one.
        /// </summary>
        int NumPlus(int num)
        {
            num++;
            return num >= 3 ? 0 : num;
        }

        int NumMinus(int num)
        {
            num--;
            return num < 0 ? 2 : num;

        }
    }
}
