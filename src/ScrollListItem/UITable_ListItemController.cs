/*
 * Lays out one block of list items: it keeps the caller's item list, re-parents each item to
 * itself, sums their heights and has NGUI's UITable arrange them one frame later. Init must run
 * first to capture the UITable and starting position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;

namespace ScrollListItem
{
    public class UITable_ListItemController : ViewBase
    {
        /// <summary>
        /// The y just below this table, used to stack the following table.
        /// </summary>
        public float nextPosY { get { return transform.localPosition.y - height; } }

        public int height { get; private set; }

        private List<IScrollListItem> m_List;


        private UITable table;
        private Vector3 defaultPos;

        public void Init()
        {
            m_List = new List<IScrollListItem>();
            table = GetComponent<UITable>();

            defaultPos = transform.localPosition;

        }

        public void SetTable(List<IScrollListItem> list)
        {
            // Empties the previously held list object, then keeps the caller's list by reference.
            m_List.Clear();
            m_List = list;
            for (int i = 0; i < list.Count; i++)
            {
                SetListItem(m_List[i]);
            }

            SetHeight();
            StartCoroutine(TableWait());
        }

        void SetListItem(IScrollListItem listItem)
        {
            listItem.ListItemGameObject.transform.parent = this.transform;
            listItem.ListItemGameObject.transform.SetLocalPositionXY(0, 0);
        }

        void SetHeight()
        {
            height = 0;
            foreach (var listItem in m_List)
            {
                // Each item adds its height plus twice the vertical padding. Example: heights 100
                // and 120 with padding 5 give 240.
                height += listItem.ListItemHeight + (int)table.padding.y * 2;
            }
        }

        public void RepositionTable()
        {
            RePosition();
        }


        /// <summary>
        /// Children are left in place.
        /// </summary>
        public void ResetTable()
        {
            transform.localPosition = defaultPos;
            height = 0;
        }

        public void RePosition()
        {
            SetHeight();
            StartCoroutine(TableWait());
        }

        IEnumerator TableWait()
        {
            yield return null;
            table.Reposition();
        }


    }
}
