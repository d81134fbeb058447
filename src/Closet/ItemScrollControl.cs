/*
 * Sums each drag's horizontal movement and asks the closet to create displays for its area once a
 * leftward drag reaches the centering threshold; delta is not reset there, so every later drag
 * event in that gesture calls again.
 */
using UnityEngine;
using Common;

namespace Closet
{
	public class ItemScrollControl : MonoBehaviour
	{
		public Closet closet;
		public DispAreaManager dispAreaManager;					//ディスプレイエリアマネージャー
		public UICenterOnChild uiCenterOnChild;									//センタリング制御
		private float delta;															//スクロール移動量
		
		//DisplayAreaの使用開始
		void OnDragStart()
		{
			//移動量のリセット
			delta = 0.0f;
		}

		//DisplayAreaの使用中の処理
		void OnDrag(Vector2 d)
		{
			//スクロール移動量の加算
			delta += d.x;

			//繰り越し説定地と移動量の比較
			if (uiCenterOnChild.nextPageThreshold <= delta * -1.0f)
			{
				closet.StartCreateDisp(dispAreaManager);
			}
		}
	}
}
