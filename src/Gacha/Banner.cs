using UnityEngine;

namespace Gacha {
	public class Banner : MonoBehaviour {
        public string gachaThemeId;
        public string gachaCategoryId;
        public Gacha gacha;

		// 割引
		public GameObject discount;
		public UILabel labelDiscountCount;
		public UILabel labelDiscount;
		
		// 画像
		public UI2DSprite spriteBanner;
		
		// ボタン
		public Common.CommonButton btn;
		
		#region Common1
		void Start () {
		}
		#endregion
		
		#region Common2
		public void OnClickEvent() {
            this.gacha.OnClickBanner(this.gachaThemeId, this.gachaCategoryId);
		}
		#endregion
	}
}
