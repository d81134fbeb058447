/*
 * A category tab that plays a sound and passes itself to Closet.CategoryChange, so the closet can
 * read its subcategory fields.
 */
namespace Closet {
    using UnityEngine;
    using Common;

    public class BtnCategory : MonoBehaviour {
        //サブカテゴリ
        public string subCategory1;
        public string subCategory2;
        public Closet closet;
        public CommonButton btn;
        public UIPlaySound uIPlaySound;

        void Start() {
            // A white disabled color keeps the sprite untinted while disabled.
            this.btn.disabledColor = Common.StringExt.ToColor("FFFFFF");
        }

        public void SetEnabled(bool b){
            btn.isEnabled =  b;
        }

        public void OnTouchEvent() {
            // Taps are ignored while readyFlag is nonzero.
            if (this.closet.readyFlag == 0) {
                uIPlaySound.Play();
                this.closet.CategoryChange(this);
            }
        }
    }
}
