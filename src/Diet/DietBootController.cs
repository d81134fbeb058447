/*
 * Starts the Diet scene: loads the Screen_Diet prefab and calls its Init once.
 */
using UnityEngine;

namespace Diet
{
	/// <summary>
	/// Dietシーンの起動: 画面を生成して初期化する
	/// </summary>
	public class DietBootController : MonoBehaviour
	{
		void Start ()
		{
			GameObject screenObj = GameObjectEx.LoadAndCreateObject("Prefabs/Diet/Screen_Diet", null);
			screenObj.GetComponent<Screen_Diet>().Init();
		}
	}
}
