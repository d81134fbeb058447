/*
 * Builds one graph point: an x label from the date (month/day in the walking-event scene, day only
 * otherwise) and a y value taken from steps, calories, distance or coins. If the point is today's
 * date and the value is not coins, the y value comes from the today record after it takes the coin
 * count from data.
 */
using UnityEngine;
using Common;
using Valralix.StepCount;

namespace Graph {
	public class GraphXandY {
        public GraphXandY(DateAndStepCount data, DateAndStepCount today, GraphValue gv, GraphScene gs) {
            key_x = gs == GraphScene.WalkingEvent ?
                string.Format("{0}/{1}", data.date.Month, data.date.Day) :
                data.date.Day.ToString();

            // This writes data.coin into the caller's today object, so that object is changed for
            // anyone else who holds it.
            if(gv != GraphValue.Coin && data.date == today.date) {
                today.coin = data.coin;
                value_y = GetGraphValue(today, gv);
            }
            else {
                value_y = GetGraphValue(data, gv);
            }
        }
        
        public string key_x { get; private set; }
        public int value_y { get; private set; }
        
        private int GetGraphValue(DateAndStepCount data, GraphValue gv) {
            switch(gv) {
                case GraphValue.StepCount : return data.step;
                case GraphValue.Calorie :
                    return (int)StepCountManager.SharedInstance.GetKcalBurned(data.step);
                case GraphValue.Distance :
                    // Steps are multiplied by NUM_KM_TO_M (1000) before GetKmDistance is called,
                    // and the float result is truncated to int.
                    return (int)StepCountManager.SharedInstance.GetKmDistance(data.step * Graph_Define.NUM_KM_TO_M);
                case GraphValue.Coin : return data.coin;
                // An unknown GraphValue logs an error and plots as 0.
                default :
                    Debug.LogError("[GraphParams]GetGraphValue:不正なGraphValue");
                    return 0;
            }
        }
    }

}
