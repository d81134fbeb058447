/*
 * Stand-in for the SystemTrade scene file's inspector data, which is not part of the source: the
 * own-items page starts hidden behind the top page.
 */
using UnityEngine;

namespace Player
{
	public class SystemTradeSceneData : MonoBehaviour
	{
		void Awake()
		{
			GameObject.Find("SceneSystemTrade").transform.Find("bodyItemToStarPiece").gameObject.SetActive(false);
		}
	}
}
