/*
 * Lists one month of daily step records as table rows, paged by month. Init caches the widgets and
 * wires the arrows, and Show resets to offset 0. Every page change clears the old rows, blocks
 * input with the shared modal and requests the month. HistorySet builds the rows, and TableWait
 * unblocks input after layout. Today's row comes from the locally held today entry rather than the
 * server's record.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace StepCount
{
    /// <summary>
    /// 歩数履歴ビュー.
    /// </summary>
    public class View_StepCount_History : ViewBase
    {
        /// <summary>
        /// Makes the loading-screen fade-out happen only for the first loaded month.
        /// </summary>
        private bool bBoot = false;
        private int requestMonth;
        private Valralix.StepCount.DateAndStepCount m_today;
        private UILabel m_monthLabel;
        private UIButton m_previousButton;
        private UIButton m_nextButton;
        private UIScrollView m_scrollView;
        private UITable m_table;


        /// <summary>
        /// Rows created for the shown month, kept so they can be destroyed before the next month is
        /// built.
        /// </summary>
        private List<ListItem_StepCount_History> historyList = new List<ListItem_StepCount_History>();

        /// <summary>
        /// 初期化.
        /// </summary>
        public void Init(Valralix.StepCount.DateAndStepCount today)
        {
            m_today = today;
            m_monthLabel = GetScript<UILabel>("MonthLabel");
            m_previousButton = GetScript<UIButton>("PreviousButton");
            m_nextButton = GetScript<UIButton>("NextButton");
            m_scrollView = GetScript<UIScrollView>("ScrollView_StepCount_History");
            m_table = GetScript<UITable>("Table");

            EventDelegate.Add(m_previousButton.onClick, PreviousButton);
            EventDelegate.Add(m_nextButton.onClick, NextButton);
        }

        /// <summary>
        /// 表示します.
        /// </summary>
        public void Show()
        {
            requestMonth = 0;
            RefreshListItem();
            StepCountRequest.SharedInstance.GetHistoryList(requestMonth, HistorySet);
        }

        private void HistorySet(MonthlyStepData data)
        {

            // Next is hidden when the shown month is the current game month, so the list cannot
            // page past the present.
            m_nextButton.gameObject.SetActive(data.StartDate.Month != GameTime.SharedInstance.Today.Month || data.StartDate.Year != GameTime.SharedInstance.Today.Year ? true : false);
            // Previous is hidden at the month of the day after FirstFixDate, which stops paging
            // back at that month.
            m_previousButton.gameObject.SetActive(data.StartDate.Month != StepCountRequest.SharedInstance.FirstFixDate.AddDays(1).Month || data.StartDate.Year != StepCountRequest.SharedInstance.FirstFixDate.AddDays(1).Year ? true : false);
            m_monthLabel.text = StepCountTimeLabel.HeaderMonth(data.StartDate);
            for (int i = 0; i < data.DailyInfoList.Length; i++)
            {
                var go = GameObjectEx.LoadAndCreateObject("Prefabs/StepCount/ListItem_StepCount_History", m_table.gameObject);
                var item = GameObjectEx.GetOrAddComponent<ListItem_StepCount_History>(go);

                // For today, the server's coin count is copied into m_today and that entry is
                // shown with its step label in red; other days show the server record unchanged.
                if (data.DailyInfoList[i].date == m_today.date)
                {
                    m_today.coin = data.DailyInfoList[i].coin;
                    item.Init(m_today);
                    item.StepCountLabelRed = true;
                }
                else
                {
                    item.Init(data.DailyInfoList[i]);
                }
                historyList.Add(item);
            }
            StartCoroutine(TableWait());
            if (!bBoot)
            {
                LoadingManager.Instance.FadeOut();
                bBoot = true;
            }
        }

        /// <summary>
        /// Lays the table out, hides it for one frame and shows it again, then repositions a second
        /// time and resets the scroll view so the fresh rows start at the top. The modal is lifted
        /// here rather than in HistorySet.
        /// </summary>
        private IEnumerator TableWait()
        {
            m_table.Reposition();
            m_table.gameObject.SetActive(false);
            StepCount_Panel_Object.SharedInstance.modal.IsEnable = false;
            yield return null;
            m_table.gameObject.SetActive(true);
            m_table.Reposition();
            m_scrollView.ResetPosition();
        }

        private void RefreshListItem()
        {
            for (int i = 0; i < historyList.Count; i++)
            {
                // The null checks skip rows that were already destroyed elsewhere.
                if (historyList[i] != null && historyList[i].gameObject != null) Destroy(historyList[i].gameObject);
            }
            historyList.Clear();
        }

        private void PreviousButton()
        {
            // Unlike the graph view, these handlers block input and clear rows before requesting.
            StepCount_Panel_Object.SharedInstance.modal.IsEnable = true;
            RefreshListItem();
            requestMonth++;
            StepCountRequest.SharedInstance.GetHistoryList(requestMonth, HistorySet);
        }

        private void NextButton()
        {
            StepCount_Panel_Object.SharedInstance.modal.IsEnable = true;
            RefreshListItem();
            // Clamped at 0, like the graph view.
            requestMonth = requestMonth == 0 ? 0 : requestMonth - 1;
            StepCountRequest.SharedInstance.GetHistoryList(requestMonth, HistorySet);
        }
    }
}
