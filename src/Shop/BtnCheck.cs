/*
 * Each click flips the button's normal sprite between two check sprites; any other sprite becomes
 * the first.
 */
using UnityEngine;


namespace Shop
{
    using Common;

    public class BtnCheck : MonoBehaviour
    {
        private const string name1 = "img_neo_check01";
        private const string name2 = "img_neo_check02";

        public CommonButton btn;


        public void OnClickEvent()
        {

            if (btn.normalSprite == name1)
            {
                btn.normalSprite = name2;
            }
            else
            {
                btn.normalSprite = name1;
            }

        }
    }
}
