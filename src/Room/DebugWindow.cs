/*
 * Runs a touch-toggled in-game debug window in debug builds, with one tab per registered
 * IDebugPage. Update watches for a four-finger touch to flip m_isShowAll. OnGUI scales to the
 * 320×480 layout and draws the window, and DoMyWindow draws the collapse and drag buttons, the tab
 * strip and the selected page. AddPage and RemovePage keep m_pageList and m_pageNameList in step
 * index by index. Start must run before AddPage, because the lists are created there.
 */
using Common;
using UnityEngine;

namespace Room
{
    /// <summary>
    /// 디버그 윈도우
    /// </summary>    
    public class DebugWindow : Common.SingletonMonoBehaviour<DebugWindow>
    {
        public bool IsVisible { get { return m_isShow; } }

        private int m_id;
        private Rect m_clientRect;
        private GUI.WindowFunction m_func;
        private string m_content;
        private bool m_isShow;
        private bool m_isAllowDrag;
        private Vector2 m_scrollPosition1 = Vector2.zero;
        private Vector2 m_scrollPosition2 = Vector2.zero;
        private Rect m_scrollViewRect1;
        private Rect m_scrollViewRect2;
        private Rect debug_rect1 = new Rect(5, 100, 310, 370);
        private Rect debug_rect2 = new Rect(0, 0, 315, 4000);
        private int m_gridSelected;        
        private System.Collections.Generic.List<string> m_pageNameList;
        private System.Collections.Generic.List<IDebugPage> m_pageList;
        private DebugCommonPage m_debugCommonPage;
        private bool m_isTouch;
        private bool m_isShowAll;

        #region MonoBehaviour
        void Start()
        {
            if (Debug.isDebugBuild)
            {
                // The same hash is checked in DoMyWindow, so only calls for this window draw its
                // contents.
                m_id = "DEBUG".GetHashCode();
                m_clientRect = new Rect(0, 0, 320, 480);
                m_func = DoMyWindow;
                m_content = "DebugWindow";
                m_gridSelected = 0;
                m_pageNameList = new System.Collections.Generic.List<string>();
                m_pageList = new System.Collections.Generic.List<IDebugPage>();
                m_scrollViewRect1 = new Rect( 10, 50, 300, 40);
                m_scrollViewRect2 = new Rect( 0, 0, 0, 20 );

                m_debugCommonPage = new DebugCommonPage();
                AddPage(m_debugCommonPage);

                // Keeps the window and its registered pages alive across scene loads.
                DontDestroyOnLoad(gameObject);
            }
        }

        void OnDestroy()
        {
            if (Debug.isDebugBuild)
            {
                RemovePage(m_debugCommonPage);
            }
        }

        void Update()
        {
            // m_isTouch latches after a toggle, so a held four-finger touch flips visibility only
            // once. It is cleared only when every finger lifts, and fewer than four fingers
            // neither toggle nor latch.
            if (0 < Input.touchCount)
            {
                if (!m_isTouch)
                {
                    if ( 4 <= Input.touchCount)
                    {
                        m_isTouch = true;
                        m_isShowAll = !m_isShowAll;
                    }
                }
            }
            else
            {
                m_isTouch = false;
            }
        }

        void OnGUI()
        {            
            if (Debug.isDebugBuild && m_isShowAll)
            {
                // Picks the smaller of the two ratios so the 320×480 layout fits without
                // distortion. For example, a 1080×1920 screen gives 3.375 and 4.0, and both axes
                // use 3.375.
                float minWidth = Screen.width / 320.0f;
                float minHeight = Screen.height / 480.0f;
                if (minWidth < minHeight)
                    minHeight = minWidth;
                else
                    minWidth = minHeight;
                GUIUtility.ScaleAroundPivot(new Vector2(minWidth, minHeight), Vector2.one);

                // When collapsed, the window shrinks to a 40×40 box with no title, leaving room
                // only for the minus button.
                m_content = (m_isShow) ? "DebugWindow" : null;
                m_clientRect.width = (m_isShow) ? 320.0f : 40.0f;
                m_clientRect.height = (m_isShow) ? 480.0f : 40.0f;
                m_clientRect = GUI.Window(m_id, m_clientRect, m_func, m_content);
            }            
        }
        #endregion MonoBehaviour

        /// <summary>
        /// 디버그 윈도우
        /// </summary>
        private void DoMyWindow(int id)
        {
            if (id != m_id)
            {
                return;
            }

            if (m_isShow)
            {
                // The top-right button shows o while dragging is allowed and x while it is not.
                // Pressing either one flips m_isAllowDrag, which is read at the end to call
                // DragWindow.
                if (m_isAllowDrag == true)
                {
                    if (GUI.Button(new Rect(282, 2, 36, 36), "o"))
                    {
                        m_isAllowDrag = false;
                    }
                }
                else
                {
                    if (GUI.Button(new Rect(282, 2, 36, 36), "x"))
                    {
                        m_isAllowDrag = true;
                    }
                }

                if ( 0 < m_pageList.Count)
                {
                    // Each tab is 100 pixels wide in one row inside a 300-pixel horizontal scroll
                    // view, so more than three tabs need scrolling. The selected page then draws
                    // inside a 310×370 view over content 4000 pixels tall.
                    Rect tabRect = new Rect(0, 0, 100 * m_pageList.Count, 20);
                    m_scrollViewRect2.width = m_pageList.Count * 100;
                    m_scrollPosition1 = GUI.BeginScrollView(m_scrollViewRect1, m_scrollPosition1, m_scrollViewRect2);
                    m_gridSelected = GUI.SelectionGrid(tabRect, m_gridSelected, m_pageNameList.ToArray(), m_pageList.Count);
                    tabRect.y += tabRect.height;
                    GUI.EndScrollView();
                    

                    m_scrollPosition2 = GUI.BeginScrollView(debug_rect1, m_scrollPosition2, debug_rect2);
                    m_pageList[m_gridSelected].OnGUI();
                    GUI.EndScrollView();
                }
            }

            // This button is drawn in both states and is the only way to expand or collapse the
            // window.
            if (GUI.Button(new Rect(2, 2, 36, 36), "-"))
            {
                m_isShow = !m_isShow;
            }

            if (m_isAllowDrag == true)
            {
                GUI.DragWindow();
            }            
        }

        /// <summary>
        /// 디버그용 페이지를 추가한다
        /// </summary>
        public void AddPage(IDebugPage page)
        {
            if (Debug.isDebugBuild && page != null)
            {
                m_pageList.Add(page);
                m_pageNameList.Add(page.Name);
            }
        }

        /// <summary>
        /// 디버그용 페이지를 제거한다
        /// </summary>
        public void RemovePage(IDebugPage page)
        {
            if (Debug.isDebugBuild && page != null)
            {
                for (int i = 0; i < m_pageList.Count; i++)
                {
                    if (page == m_pageList[i])
                    {
                        m_pageList.RemoveAt(i);
                        m_pageNameList.RemoveAt(i);
                        // Resets the selection to the first tab when the removal leaves the
                        // selected index past the end, so the next draw stays inside the list.
                        // Removal stops at the first match.
                        if (m_pageList.Count <= m_gridSelected)
                            m_gridSelected = 0;

                        return;
                    }
                }
            }
        }
    }
}// end namespace
