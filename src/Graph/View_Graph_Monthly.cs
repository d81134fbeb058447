/*
 * A scrollable graph view in which each GraphScrollUnit in the parameters becomes a page in a
 * centered scroll grid, and every page shares one y-axis maximum. Create and UseGraph call
 * InitObject first, because SetData, SetButton and SetLabel use the components it looks up.
 * ResetGraph reuses the existing pages for new data. In the walking-event scene a row of lights
 * mirrors the pages: centering a page disables its light, and tapping a light centers its page.
 * The previous and next buttons only forward clicks to their events.
 */
using UnityEngine;
using Common;
using System.Collections.Generic;

namespace Graph {
	public class View_Graph_Monthly : ViewBase {
        public event System.Action OnClickPrevious;
        public event System.Action OnClickNext;
        
        /// <summary>
        /// Pages are reused across SetData calls. The list only grows, and extra pages are
        /// deactivated.
        /// </summary>
        private List<View_Graph_ScrollUnit> m_scrollUnitList;
		/// <summary>
		/// The shared y-axis maximum set by GetNumMax. It is passed to every page and shown in the
		/// axis labels.
		/// </summary>
		private int m_Y_NumMax;
		/// <summary>
		/// Read only in SetData, so it takes effect on the next SetData call.
		/// </summary>
		private bool m_sideButtonForceActive;
		
		private UILabel m_headerLabel;
		private UIButton m_previousButton;
		private UIButton m_nextButton;
		private UILabel m_Y_Unit;
		private UILabel m_Y_Max;
		private UILabel m_Y_Half;
		private UILabel m_Y_Quarter;
		private UILabel m_Y_Min;
		private UIScrollView m_ScrollView;
		private UIGrid m_childGrid;
		private UICenterOnChild m_centerCom;

		private UIGrid m_scrollLightGrid;
		/// <summary>
		/// Stays null until the first walking-event SetData, then CreateScrollLight creates it.
		/// </summary>
		private List<ListItem_SlideScrollLight> m_scrollLightList;
		
		public static View_Graph_Monthly Create(GraphParamStepCount param) {
			var prefab = Resources.Load<View_Graph_Monthly>("Prefabs/Graph/View_Graph");
			var ins = Instantiate<View_Graph_Monthly>(prefab);
			ins.gameObject.SetActive(true);
			ins.InitObject();
			ins.SetData(param);
			ins.SetButton();
			ins.SetLabel(param.header);
			return ins;
		}
		
		public void ResetGraph(GraphParamStepCount param) {
			SetData(param);
			SetLabel(param.header);
			
			m_ScrollView.ResetPosition();
		}

        // 単体利用時 (Graph_MonthlyStepCount)
		public void UseGraph(GraphParamStepCount param) {
			InitObject();
			SetData(param);
			SetButton();
			SetLabel(param.header);
		}

		public void InitObject() {
			m_headerLabel = GetScript<UILabel>("MonthLabel");
			m_previousButton = GetScript<UIButton>("PreviousButton");
			m_nextButton = GetScript<UIButton>("NextButton");
			m_Y_Unit = GetScript<UILabel>("YUnitLabel");
			m_Y_Max = GetScript<UILabel>("YMaxLabel");
			m_Y_Half = GetScript<UILabel>("YHalfLabel");
			m_Y_Quarter = GetScript<UILabel>("YQuarterLabel");
			m_Y_Min = GetScript<UILabel>("YMinLabel");
			m_ScrollView = GetScript<UIScrollView>("BarScrollView");
			m_childGrid = GetScript<UIGrid>("ChildGrid");
			
			m_centerCom = GetScript<UICenterOnChild>("ChildGrid");
			// Centering a page updates the light row through CallbackCenterOnChild.
			m_centerCom.onCenter = this.CallbackCenterOnChild;

			m_scrollUnitList = new List<View_Graph_ScrollUnit>();
			SetButton();
		}

		public void InitLightButton() {
			m_scrollLightGrid = GetScript<UIGrid>("ScrollLightGrid");
			m_scrollLightList = new List<ListItem_SlideScrollLight>();
		}
		
		public void SetSideButtonEnabled(bool bEnable) {
			m_previousButton.isEnabled = bEnable;
			m_nextButton.isEnabled = bEnable;
		}
		
		public void SetSideButtonActive(bool bActive) {
			m_sideButtonForceActive = bActive;
		}
		
		public void SetCenterOnLatestUnit(int idx) {
			// idx must be below the number of created pages.
			m_centerCom.CenterOn(m_scrollUnitList[idx].transform);
		}
		
		private void SetData(GraphParamStepCount param) {
			SetUnit(param.graphValue);
			// The walking event pins the axis at 8000 steps. A value of 0 makes GetNumMax derive
			// the maximum from the data.
			int fixedMax = param.graphScene == GraphScene.WalkingEvent ? Graph_Define.NUM_BAR_RED_STEP : 0;
			GetNumMax(param.GraphUnitList, fixedMax);

			// Next is hidden on the current month and previous on the first month, unless
			// SetSideButtonActive(true) was called.
			m_nextButton.gameObject.SetActive(!param.bThisMonth || m_sideButtonForceActive);
			m_previousButton.gameObject.SetActive(!param.bFirstMonth || m_sideButtonForceActive);
			
			CreateScrollUnit(param);
			if(param.graphScene == GraphScene.WalkingEvent) {
				CreateScrollLight(param);
			}
			// Snap centering is only enabled when there is more than one page.
			m_centerCom.enabled = param.GraphUnitList.Count > 1;

			m_childGrid.Reposition();
			m_ScrollView.ResetPosition();
		}
		
		private void SetLabel(string header){
			m_headerLabel.text = header;
			m_Y_Max.text = m_Y_NumMax.ToString("N0");
			// "N0" prints the value with thousands grouping. The half label uses integer division.
			m_Y_Half.text = (m_Y_NumMax / 2).ToString("N0");
			// This label shows three tenths of the maximum: 8000 gives 2,400.
			m_Y_Quarter.text = (m_Y_NumMax * 3 / 10).ToString("N0");
		}
		
		private void SetUnit(GraphValue graphValue) {
			// An unmatched GraphValue leaves the unit label as "()".
			string val = string.Empty;
			switch(graphValue) {
				case GraphValue.StepCount : val = "歩"; break;
				case GraphValue.Calorie : val = "kcal"; break;
				case GraphValue.Distance : val = "m"; break;
				case GraphValue.Coin : val = "枚"; break;
			}
			m_Y_Unit.text = string.Format("({0})", val);
		}
		
		private void SetButton() {
			EventDelegate.Add(m_previousButton.onClick, this.OnClickPreviousButton);
			EventDelegate.Add(m_nextButton.onClick, this.OnClickNextButton);
		}

		private void OnClickPreviousButton()
		{
            if(OnClickPrevious != null) {
                Debug.Log("pre");
                OnClickPrevious();
            }
		}

		private void OnClickNextButton()
		{
            if(OnClickNext != null) {
                Debug.Log("next");
                OnClickNext();
            }
		}

		private void CallbackCenterOnChild(GameObject centeredObj) {
			int centerUnitIdx = 0;
			for(int i = 0 ; i < m_scrollUnitList.Count ; i++ ) {
				// Pages are matched by GameObject name, which CreateScrollUnit makes unique per
				// index. With no match, index 0 is used.
				if(m_scrollUnitList[i].name == centeredObj.name) {
					centerUnitIdx = i;
					break;
				}
			}

			for(int i = 0 ; i < m_scrollLightList.Count ; i++) {
				UIButton button = m_scrollLightList[i].GetComponent<UIButton>();
				UIButtonColor.State state = i != centerUnitIdx ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
				// The centered page's light is disabled, which marks it as current. All other
				// lights stay clickable.
				button.isEnabled = button.enabled = !(i == centerUnitIdx);
				button.SetState(state, false);
			}
		}

		private void CallbackDidTapLight(int index) {
			m_centerCom.CenterOn(m_scrollUnitList[index].transform);
		}

		private void CreateScrollUnit(GraphParamStepCount param) {
            string path;
            switch(param.graphScene) {
                case GraphScene.StepCount:
                    path = "Prefabs/Graph/StepCount_Graph_ScrollUnit";
                    break;
                case GraphScene.WalkingEvent:
                    path = "Prefabs/Graph/WalkingEvent_Graph_ScrollUnit";
                    break;
                default:
                    path = "Prefabs/Graph/StepCount_Graph_ScrollUnit";
                    break;
            }

			for(int i = 0 ; i < param.GraphUnitList.Count ; i++) {
				// Existing pages are reset in place. New ones are created only when this parameter
				// set has more pages than any earlier one.
				if(i >= m_scrollUnitList.Count) {
					var ins = GameObjectEx.LoadAndCreateObject(path, m_childGrid.gameObject);
					// The index in the name keeps each name unique for the lookup in
					// CallbackCenterOnChild.
					ins.name = path + "[" + i + "]";
					View_Graph_ScrollUnit unit = ins.GetComponent<View_Graph_ScrollUnit>();
					unit.Init(param.GraphUnitList[i], param.SplitBy, m_Y_NumMax, param.numRed, param.barHeight, param.bRed, param.bAnimation, param.x_ShowBy, param.graphType);
					m_scrollUnitList.Add(unit);
				}
				else {
					m_scrollUnitList[i].gameObject.SetActive(true);
					m_scrollUnitList[i].Reset(param.GraphUnitList[i], param.SplitBy, m_Y_NumMax, param.numRed, param.barHeight, param.bRed, param.bAnimation, param.x_ShowBy, param.graphType);
				}
			}
			
			// Leftover pages from a longer earlier list are hidden, not destroyed.
			for(int i = param.GraphUnitList.Count ; i < m_scrollUnitList.Count ; i++) {
				m_scrollUnitList[i].gameObject.SetActive(false);
			}
		}

		private void CreateScrollLight(GraphParamStepCount param) {
			if(m_scrollLightList == null) {
				InitLightButton();
			}
			for(int i = 0; i < param.GraphUnitList.Count ; i++) {
				if(i >= m_scrollLightList.Count) {
					var light_ins = GameObjectEx.LoadAndCreateObject("Prefabs/Graph/ListItem_Graph_ScrollLight", m_scrollLightGrid.gameObject);
					light_ins.name = "ScrollLight[" + i + "]";
					ListItem_SlideScrollLight item = light_ins.GetOrAddComponent<ListItem_SlideScrollLight>();
					// The light's sibling index is passed back to CallbackDidTapLight and used to
					// index m_scrollUnitList, so lights must sit in the same order as the pages.
					item.Init(light_ins.transform.GetSiblingIndex(), this.CallbackDidTapLight);
					m_scrollLightList.Add(item);
				}
				else {
					m_scrollLightList[i].gameObject.SetActive(true);
				}
			}
			
			for(int i = param.GraphUnitList.Count ; i < m_scrollLightList.Count ; i++) {
				m_scrollLightList[i].gameObject.SetActive(false);
			}
			
			// The first light starts disabled, marking page 0 as current before any centering
			// callback runs.
			m_scrollLightList[0].GetComponent<UIButton>().isEnabled = false;
			m_scrollLightGrid.Reposition();
			// Counts every created page, including ones hidden by a shorter list.
			m_scrollLightGrid.gameObject.SetActive(m_scrollUnitList.Count > 1);
		}
		
		private void GetNumMax(List<GraphScrollUnit> list, int fixedMax = 0) {
			// A fixed maximum skips the label visibility and rounding steps below.
			if(fixedMax != 0) {
				m_Y_NumMax = fixedMax;
				return;
			}
			
			m_Y_NumMax = 0;
			for(int i = 0 ; i < list.Count ; i++) {
				for(int j = 0 ; j < list[i].valueList.Count ; j++) {
					m_Y_NumMax = list[i].valueList[j].value_y > m_Y_NumMax ? list[i].valueList[j].value_y : m_Y_NumMax;
				}
			}
			// When every value is 0, the max and half labels are hidden.
			m_Y_Max.gameObject.SetActive(m_Y_NumMax != 0);
			m_Y_Half.gameObject.SetActive(m_Y_NumMax != 0);
		
			// i steps through 10^9, 10^7, 10^5 and 1000. At the first i below the maximum, it
			// rounds up to the next multiple of i/100. For example, 8345 becomes 8350 and 123,456
			// becomes 124,000. A maximum of 1000 or less is left as is.
			for(int i = (int)Mathf.Pow(10,9) ; i > 100 ; i /= 100) {
				if(m_Y_NumMax > i) {
					m_Y_NumMax += i / 100;
					m_Y_NumMax -= (m_Y_NumMax % (i / 100));
					return;
				}
			}
		}
	}

}
