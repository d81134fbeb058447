/*
 * Drives one category tab of the gacha screen. InitTab keeps the category data, shows the
 * single-draw discount and picks the on and off label sprites by category id. EnableBtn and
 * DisableBtn switch clickability, the label sprite and the draw depth. A click plays a sound and
 * asks the Gacha screen to change to this tab's index.
 */
using UnityEngine;
using Common;
using Data;

namespace Gacha
{
    public class Tab : MonoBehaviour
    {
        public Gacha gacha;
        public int btnIdx;
        public CommonButton btnTab;
        public UISprite spriteBtn;
        public UISprite spriteLabel;
        public UILabel LabelTabDiscount;
        public UIPlaySound commonSE;

        public ShopGachaCategoryData shopGachaCategoryData;

        /// <summary>
        /// Chosen in InitTab; both stay null until InitTab sees one of the four handled category
        /// ids, and an unhandled id leaves the earlier names in place.
        /// </summary>
        private string lableNameON;
        private string lableNameOFF;

        // Use this for initialization
        void Start()
        {

        }
        
        public void InitTab(ShopGachaCategoryData data)
        {
            shopGachaCategoryData = data;
            // 0004、FreeThemeの場合は、0001と内容は同じだけど、タブ名は別にする仕様になったので対応
            for (int i = 0; i < shopGachaCategoryData.shop_gacha_list.Length; i++)
            {
                // Every one-times entry writes the label, so the last one wins: a discount_rate of
                // 20 shows "20%off", 0 clears the label, and no such entry leaves the label
                // unchanged.
                if (shopGachaCategoryData.shop_gacha_list[i].gacha_count == (int)GachaCountType.OneTimes)
                {
                    if (shopGachaCategoryData.shop_gacha_list[i].discount_rate == 0)
                    {
                        LabelTabDiscount.text = string.Empty;
                    }
                    else
                    { 

                        LabelTabDiscount.text = shopGachaCategoryData.shop_gacha_list[i].discount_rate + "%off";
                    }
                }
            }

            switch (shopGachaCategoryData.shop_gacha_category_id)
            {
                case "0001":
                    lableNameON = "txt_tab_g04";
                    lableNameOFF = "txt_tab_g01";
                    break;
                case "0002":
                    lableNameON = "txt_tab_g05";
                    lableNameOFF = "txt_tab_g02";
                    break;
                case "0003":
                    lableNameON = "txt_tab_g06";
                    lableNameOFF = "txt_tab_g03";
                    break;
                case "0004":
                    lableNameON = "txt_tab_g08";
                    lableNameOFF = "txt_tab_g07";
                    break;
            }
        }

        public void EnableBtn()
        {
            btnTab.isEnabled = true;
            spriteLabel.spriteName = lableNameON;
            spriteLabel.MakePixelPerfect();
            // Enabled tabs use depth 4 and disabled tabs 15, so a disabled tab draws over any
            // enabled tab it overlaps.
            spriteBtn.depth = 4;
        }

        public void DisableBtn()
        {
            btnTab.isEnabled = false;
            spriteLabel.spriteName = lableNameOFF;
            spriteLabel.MakePixelPerfect();
            spriteBtn.depth = 15;
        }

        public void OnClickEvent()
        {
            commonSE.Play();
            gacha.ChangeTab(btnIdx);
        }
    }
}
