using System;
using System.Collections.Generic;
using System.Linq;
using StepCount;
using Valralix.StepCount;

namespace Graph {
	public enum GraphValue { StepCount, Calorie, Distance, Coin }

	public enum GraphScene { StepCount, WalkingEvent }

	public enum GraphType { Bar, Line }

	/// <summary>
	/// One scrollable page of the graph: its days, oldest first.
	/// </summary>
	public class GraphScrollUnit {
		public List<GraphXandY> valueList = new List<GraphXandY>();
	}

	/// <summary>
	/// A month of steps (or a walking event's days) as graph pages of splitBy days, with the header,
	/// the paging state and how the bars look.
	/// </summary>
	public class GraphParamStepCount {
		public GraphParamStepCount(MonthlyStepData data, DateAndStepCount today, GraphValue gv, GraphScene gs, int splitBy = 14, WalkEventData ev = null) {
			graphValue = gv;
			graphScene = gs;
			SplitBy = splitBy;
			header = ev != null ?
				string.Format("{0}/{1}〜{2}/{3}", ev.StartDate.Month, ev.StartDate.Day, ev.EndDate.Month, ev.EndDate.Day) :
				string.Format("{0}年{1}月", data.StartDate.Year, data.StartDate.Month);
			bThisMonth = data.EndDate >= today.date.Date;
			bFirstMonth = ev != null || !StepCountRequest.IsReady || data.StartDate <= StepCountRequest.SharedInstance.FirstFixDate;
			numRed = ev != null ? ev.RewardStepCount : gv == GraphValue.Coin ? Graph_Define.NUM_BAR_RED_COIN : Graph_Define.NUM_BAR_RED_STEP;
			bRed = gv == GraphValue.StepCount || gv == GraphValue.Coin;
			bAnimation = Graph_Define.GRAPH_ANIMATION_FLAG;
			x_ShowBy = Graph_Define.NUM_X_SHOW_BY;
			barHeight = Graph_Define.BAR_MAX_HEIGHT;
			graphType = GraphType.Bar;

			GraphUnitList = new List<GraphScrollUnit>();
			foreach(var day in data.DailyInfoList.OrderBy(d => d.date)) {
				if(GraphUnitList.Count == 0 || GraphUnitList[GraphUnitList.Count - 1].valueList.Count >= SplitBy) {
					GraphUnitList.Add(new GraphScrollUnit());
				}
				GraphUnitList[GraphUnitList.Count - 1].valueList.Add(new GraphXandY(day, today, gv, gs));
			}
		}

		public string header { get; private set; }
		public GraphValue graphValue { get; private set; }
		public GraphScene graphScene { get; private set; }
		public List<GraphScrollUnit> GraphUnitList { get; private set; }
		public bool bThisMonth { get; private set; }
		public bool bFirstMonth { get; private set; }
		public int SplitBy { get; private set; }
		public int numRed { get; private set; }
		public int barHeight { get; private set; }
		public bool bRed { get; private set; }
		public bool bAnimation { get; private set; }
		public int x_ShowBy { get; private set; }
		public GraphType graphType { get; private set; }

		public void SetX_ShowBy(int n) { x_ShowBy = n; }

		public void SetBarHeight(int height) { barHeight = height; }
	}
}
