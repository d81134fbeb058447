/*
 * A category button that plays its sound and passes itself to the shop's CategoryChange only while
 * the shop's readyFlag is zero.
 */
using UnityEngine;


namespace Shop
{
    public class BtnCategory : MonoBehaviour
    {
        public string subCategoryId1;
        public string subCategoryId2;
        public Shop shop;
        public Common.CommonButton btn;
        public UIPlaySound uIPlaySound;
        public void SetEnabled(bool b){
            btn.isEnabled=b;
        }

        public void OnTouchEvent()
        {
            if (shop.readyFlag == 0)
            {
                uIPlaySound.Play();
                shop.CategoryChange(this);
            }
        }
    }
}
