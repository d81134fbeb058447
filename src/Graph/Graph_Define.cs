/*
 * Shared constants for the graph views: bar sizing, red-bar thresholds, x-axis limits, hex colors
 * and step conversion factors.
 */
using UnityEngine;

namespace Graph {
	public static class Graph_Define {
        public static readonly float LINE_X_ZERO = 0f;
        /// <summary>
        /// This is the pixel height of a bar or line point whose value equals the axis maximum.
        /// </summary>
        public static readonly int  BAR_MAX_HEIGHT = 500;
        /// <summary>
        /// Also used as the fixed y-axis maximum in the walking-event scene.
        /// </summary>
        public static readonly int	NUM_BAR_RED_STEP = 8000;
		public static readonly int	NUM_BAR_RED_COIN = 1000;
        public static readonly bool	GRAPH_ANIMATION_FLAG = true;
        public static readonly int  NUM_X_SHOW_BY = 7;
        public static readonly int  GRAPH_X_MAX = 14;
		public static readonly float VALUE_LINE_DURATION = 0.4f;
		
		public static readonly string COLOR_BAR_RED = "FF3B3B";
		public static readonly string COLOR_BAR_PINK = "F1AC92";

		public static readonly int NUM_STEPCOUNT_TO_CALORIE = 2;
		public static readonly int NUM_STEPCOUNT_TO_DISTANCE = 2;
		public static readonly int NUM_KM_TO_M = 1000;
	}

}
