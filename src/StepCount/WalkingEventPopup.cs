/*
 * Builds the walking event popup: a banner, up to two reward slots, a month graph of event step
 * counts centered on today, and the count of days over the event's step goal. Create instantiates
 * the prefab, and Init asks for today's steps. Only when that callback arrives does InitObject
 * cache widgets, wire the buttons and request the event step list. It fills rewards and banner at
 * once, while GraphSet later draws the graph, counts goal days and lifts the modal.
 */
using Common;
using Data;
using Graph;
using Valralix.StepCount;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StepCount
{
    public class WalkingEventPopup : ViewBase
    {
        private int m_reqMonth;
        private WalkEventData m_eventData;
        private DateAndStepCount m_today;
        private UI2DSprite m_bannerSprite;
        private UILabel m_cautionLabel;
        private UILabel m_achievementCountLabel;
        private List<ListItem_WalkingEvent_Reward> m_rewardList;
        private View_Graph_Monthly m_graph;
        private View_PanelModal m_modal;
        private Action m_onClose; 

        public static WalkingEventPopup Create(WalkEventData eventData,Action OnClose=null)
        {
            var prefab = Resources.Load<WalkingEventPopup>("Prefabs/StepCount/WalkingEvent_Popup");
            WalkingEventPopup go = Instantiate(prefab);
            go.gameObject.SetActive(true);
            go.Init(eventData,OnClose);
            return go;
        }

        private void Init(WalkEventData eventData,Action OnClose)
        {
            RefleshUIPanels();
            m_eventData = eventData;
            m_onClose = OnClose;
            // Everything else waits for this callback, so the buttons stay unwired until today's
            // steps are known.
            StepCountManager.SharedInstance.GetToToday(InitObject);

        }

        private void InitObject(DateAndStepCount info)
        {
            // The date comes from game time rather than from info; only the step count is taken
            // from info.
            m_today.date = GameTime.SharedInstance.Today;
            m_today.step = info.step;
            m_modal = View_PanelModal.Create();
            // This modal belongs to the popup itself, not to the shared panel, and stays on until
            // GraphSet finishes.
            m_modal.IsEnable = true;

            m_bannerSprite = GetScript<UI2DSprite>("Event2DSprite");

            m_rewardList = new List<ListItem_WalkingEvent_Reward>();
            m_rewardList.Add(GetScript<ListItem_WalkingEvent_Reward>("Reward[0]"));
            m_rewardList.Add(GetScript<ListItem_WalkingEvent_Reward>("Reward[1]"));
            // Both slots start hidden; SetData initializes one slot per reward.
            foreach (var reward in m_rewardList)
            {
                reward.gameObject.SetActive(false);
            }
            
            m_graph = GetScript<View_Graph_Monthly>("View_Graph");
            m_graph.InitObject();
            m_graph.InitLightButton();
            m_graph.SetSideButtonEnabled(false);
            m_graph.SetSideButtonActive(true);

            m_achievementCountLabel = GetScript<UILabel>("AchievementCountLabel");
            m_cautionLabel = GetScript<UILabel>("CautionLabel");
            EventDelegate.Add(GetScript<UIButton>("CloseButton").onClick, OnClickBack);
            EventDelegate.Add(GetScript<UIButton>("ToStepCountSceneButton").onClick,OnClickToStepCountScene);
            EventDelegate.Add(m_cautionLabel.GetComponent<UIButton>().onClick, OnClickCaution);
            EventDelegate.Add(GetScript<UIButton>("ToSiteButton").onClick, OnClickToSite);

            // SetData runs right after this request, so rewards and banner fill in without waiting
            // for the graph.
            StepCountRequest.SharedInstance.GetEventStepList(GraphSet);

            SetData();
        }

        private void SetData()
        {
            // RewardList may hold at most two items, the number of slots; a third would index past
            // m_rewardList.
            for (int i = 0; i < m_eventData.RewardList.Count; i++)
            {
                m_rewardList[i].Init(m_eventData.RewardList[i]);
            }
            m_eventData.GetBannerSprite(SetBannerSprite);
            GetScript<UIGrid>("RewardGrid").Reposition();
        }

        private void GraphSet(StepCount.MonthlyStepData data)
        {
            // Fixed to step counts in the event scene; the 10 and the event data go to
            // GraphParamStepCount as given.
            var param = new GraphParamStepCount(data, m_today, GraphValue.StepCount, GraphScene.WalkingEvent, 10, m_eventData);
            param.SetX_ShowBy(StepCount_Define.EVENT_GRAPH_X_SHOW_BY);
            param.SetBarHeight(StepCount_Define.EVENT_GRAPH_BAR_HEIGHT);

            m_graph.ResetGraph(param);

            int num = 0;
            for (int i = 0; i < param.GraphUnitList.Count; i++)
            {
                for (int j = 0; j < param.GraphUnitList[i].valueList.Count; j++)
                {
                    // The comparison is strict: with RewardStepCount 5000, a 5000-step day is not
                    // counted but a 5001-step day is. Every value in every unit is checked.
                    if (param.GraphUnitList[i].valueList[j].value_y > m_eventData.RewardStepCount)
                    {
                        num++;
                    }
                }
            }
            m_achievementCountLabel.text = num.ToString();

            // This key is built the same way as today's graph point, so it finds the unit that
            // holds today.
            var searchKey = new GraphXandY(m_today, m_today, GraphValue.StepCount, GraphScene.WalkingEvent).key_x;
            int idxSet = 0;
            for (int i = 0; i < param.GraphUnitList.Count; i++)
            {
                for (int j = 0; j < param.GraphUnitList[i].valueList.Count; j++)
                {
                    // break leaves only the inner loop, so idxSet ends as the last unit holding
                    // today's key, or 0 if none does.
                    if (param.GraphUnitList[i].valueList[j].key_x == searchKey)
                    {
                        idxSet = i;
                        Debug.Log(string.Format("Key_x{0}, idxSet:{1}",param.GraphUnitList[i].valueList[j].key_x,idxSet));
                        break;
                    }

                }
            }
            m_graph.SetCenterOnLatestUnit(idxSet);

            m_modal.IsEnable = false;
        }

        private void SetBannerSprite(Sprite banner)
        {
            m_bannerSprite.sprite2D = banner;
            m_bannerSprite.width = StepCount_Define.EVENT_BANNER_WIDTH;
            m_bannerSprite.height = StepCount_Define.EVENT_BANNER_HEIGHT;
        }

        /// <summary>
        /// The caller's callback runs before both the modal and the popup are disposed.
        /// </summary>
        private void OnClickBack()
        {
            if (m_onClose != null)
            {
                m_onClose();
            }
            m_modal.Dispose();
            Dispose();
        }

        private void OnClickCaution()
        {
            // NGUI treats 0 as no line limit, so each tap switches the caution text between one
            // line and full length.
            m_cautionLabel.maxLineCount = m_cautionLabel.maxLineCount == 0 ? 1 : 0;
        }


        private void OnClickToSite()
        {
            Debug.Log("OnClickToSite");
            // Opens a fixed external article in the device browser.
            Application.OpenURL("http://walkinfo.example/article/why-8k-steps/");
        }

        private void OnClickToStepCountScene()
        {
            // Fades in, then loads the StepCount scene once the fade finishes; the popup is not
            // disposed here.
            LoadingManager.Instance.FadeIn(() => CLifeSceneManager.LoadScene("StepCount"));
        }
    }
}
