/*
 * Stand-in for the StepCount scene file's layout, which is not part of the source: the history
 * list and the graph are two child views of the screen (found with GetComponentInChildren).
 */
using UnityEngine;

namespace Player
{
	public class StepCountSceneData : MonoBehaviour
	{
		void Awake()
		{
			var screen = FindObjectOfType<StepCount.Screen_StepCount>().transform;
			screen.Find("View_StepCount_History").gameObject.AddComponent<StepCount.View_StepCount_History>();
			screen.Find("View_StepCount_Graph").gameObject.AddComponent<StepCount.View_StepCount_Graph>();
		}
	}
}
