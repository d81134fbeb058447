/*
 * Fills one item cell of the gacha item list from a GachaItemData and its display sprite. Clicks
 * go to the owning Gacha screen, which opens a larger view with the cell's sprite, name and
 * animation frames.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;
using Data;

namespace Gacha
{
    public class ItemDisp : MonoBehaviour
    {
        public Gacha gacha;

        public UILabel labelItemName;
        public CommonButton spriteWaku;
        public GameObject labelGet;
        public UIGrid gridStar;
		public GameObject spriteStar0;
        public GameObject spriteStar1;
        public GameObject spriteStar2;

        public UI2DSprite spriteDisp;
        public UIDragScrollView uiDragScrollView;

        /// <summary>
        /// The sprite passed to InitDisp, kept for the click popup.
        /// </summary>
        private Sprite dispSp;

        /// <summary>
        /// Filled from outside after InitDisp; ScrollArea assigns a new list to each cell it sets
        /// up.
        /// </summary>
        public List<Sprite> dispSpAnim;
        public GameObject spriteAnime;

        // Use this for initialization
        void Start()
        {

        }
        
        public void InitDisp(GachaItemData data, Sprite sp)
        {
            dispSp = sp;
            // Line-break tags in the name become newlines, and this converted text is what
            // OnClickEvent later passes on.
            labelItemName.text = data.name.Replace("<br>", "\n");
            // A positive total_count selects the second frame sprite and shows labelGet; zero or
            // less selects the first frame and hides it.
            if (0 < data.total_count)
            {
                spriteWaku.normalSprite = "fra_product02";
                labelGet.SetActive(true);
            }
            else
            {
                spriteWaku.normalSprite = "fra_product01";
                labelGet.SetActive(false);
            }
            // Rarity 1 to 3 turns on that many stars, and any other value hides all three; the
            // grid is repositioned afterwards to lay out the stars that remain visible.
            switch (data.rarity)
            {
                case 1:
                    spriteStar0.SetActive(true);
                    spriteStar1.SetActive(false);
                    spriteStar2.SetActive(false);
                    break;
                case 2:
                    spriteStar0.SetActive(true);
                    spriteStar1.SetActive(true);
                    spriteStar2.SetActive(false);
                    break;
                case 3:
                    spriteStar0.SetActive(true);
                    spriteStar1.SetActive(true);
                    spriteStar2.SetActive(true);
                    break;
                default:
                    spriteStar0.SetActive(false);
                    spriteStar1.SetActive(false);
                    spriteStar2.SetActive(false);
                    break;
            }
            spriteDisp.sprite2D = sp;
            gridStar.Reposition();
        }

        private void OnEnable()
        {
            gridStar.Reposition();
        }

        public void OnClickEvent()
        {
            gacha.PopDisp(dispSp, labelItemName.text, dispSpAnim);
        }
    }
}
