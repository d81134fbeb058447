/*
 * Sums horizontal drag movement into delta, starting from zero at each drag start; NGUI sends
 * OnDragStart and OnDrag to this object.
 */
using UnityEngine;
using Common;

namespace Closet
{
	public class ItemScrollCodeControl : MonoBehaviour
	{
		public Closet closet;
		public DispAreaCodeManager dispAreaCodeManager;					//ディスプレイエリアマネージャー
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
		}
	}
}
