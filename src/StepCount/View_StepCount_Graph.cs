/*
 * Shows one month of step data as a graph that can be paged by month and switched between steps,
 * calories, distance and coins. Init wires the graph's arrows and the sort list. Each Show blocks
 * input with the shared modal and requests the month at offset requestMonth. GraphSet then
 * rebuilds the graph and unblocks input. Paging or changing the sort choice always fetches the
 * month again.
 */
using Common;
using Data;
using Graph;
using UnityEngine;


namespace StepCount
{
    /// <summary>
    /// 歩数を表すグラフ.
    /// </summary>
    public class View_StepCount_Graph : ViewBase
    {
        private int requestMonth;
        private Valralix.StepCount.DateAndStepCount m_today;
        /// <summary>
        /// Keeps the enum's default value until the sort list changes it.
        /// </summary>
        private GraphValue graphValue;
        private View_Graph_Monthly graph;
        private UIPopupList m_sortPopupList;
        private UILabel m_sortLabel;

        public void Init(Valralix.StepCount.DateAndStepCount today)
        {
            m_today = today;

            graph = GetScript<View_Graph_Monthly>("View_Graph");
            graph.InitObject();
            graph.InitLightButton();
            graph.OnClickPrevious += PreviousButton;
            graph.OnClickNext += NextButton;

            //  下タブ　ポップアップリスト
            m_sortPopupList = GetScript<UIPopupList>("SortButton");
            EventDelegate.Add(m_sortPopupList.onChange, SortOnChange);
            m_sortLabel = GetScript<UILabel>("ItemName");
        }

        /// <summary>
        /// 表示します.
        /// </summary>
        public void Show(int req=0)
        {
            // Stored so that paging and sort changes reload the same offset.
            requestMonth = req;
            StepCount_Panel_Object.SharedInstance.modal.IsEnable = true;
            StepCountRequest.SharedInstance.GetHistoryList(req, GraphSet);
        }

        private void GraphSet(StepCount.MonthlyStepData data)
        {
            // Every redraw builds fresh parameters from the latest data, today's entry and the
            // current graphValue.
            graph.ResetGraph(new GraphParamStepCount(data, m_today, graphValue, GraphScene.StepCount));

            StepCount_Panel_Object.SharedInstance.modal.IsEnable = false;
        }

        // 右送りボタン
        private void PreviousButton()
        {
            // The graph's Previous arrow raises the offset with no upper bound here.
            requestMonth++;
            Show(requestMonth);
        }

        // 左送りボタン
        private void NextButton()
        {
            // The offset never goes below 0; at 0 the Next arrow simply reloads offset 0.
            requestMonth = requestMonth == 0 ? 0 : requestMonth - 1;
            Show(requestMonth);
        }

        // 下グラフ　ポップアップリスト
        private void SortOnChange()
        {
            switch (m_sortPopupList.value)
            {
                case "歩数":
                    graphValue = GraphValue.StepCount;
                    break;
                case "消費カロリー":
                    graphValue = GraphValue.Calorie;
                    break;
                case "歩行距離":
                    graphValue = GraphValue.Distance;
                    break;
                case "獲得コイン":
                    graphValue = GraphValue.Coin;
                    break;
                // An unknown text keeps the previous graphValue, but the label still shows the new
                // text and the month reloads.
                default:
                    Debug.LogError("[View_StepCount_Grapf]SortOnChange:不一致");
                    break;
            }
            m_sortLabel.text = m_sortPopupList.value;
            Show(requestMonth);
        }
    }
}
