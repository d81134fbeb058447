/*
 * Handles clicks on one item icon in the avatar-part list, keeping its highlight in step with the
 * shared selection state in RegistControlScript. A click is ignored while rCS.changingFlag is set.
 * An unselected icon turns its frame on and raises changingFlag and itemChangeFlag. It then
 * applies its itemData through AvatarItemSingle, clears the icon previously recorded for the
 * current coordinateCategory in selectedItemIcon, and records its own iconNum there. Clicking a
 * selected icon clears it only for Cheek, Paint, Mole and Mustache, resetting that slot to -1;
 * ItemSingle.Init supplies rCS and iconNum.
 */
using UnityEngine;

namespace Regist
{
    public class DispItemRegist : MonoBehaviour
    {//新規登録農場のアイテム表示についてのスクリプト

        /// <summary>
        /// Shared controller; its flags, selectedItemIcon slots and itemSingleReceipt list are read
        /// and written on every accepted click.
        /// </summary>
        public RegistControlScript rCS;

        public UIDragScrollView　uIDragScrollView;

        /// <summary>
        /// Highlight shown while this icon is the chosen item, toggled through SelectedOn and
        /// SelectedOff.
        /// </summary>
        public GameObject selectedFrame;

        public GameObject loadingRings;

        public Data.ItemData itemData;

        public UI2DSprite itemImageSprite;

        public UIButton thisButton;

        /// <summary>
        /// Whether this icon is the current choice for its category; ButtonOnClick uses it to pick
        /// the deselect or select path, and another icon's click can set it back to false.
        /// </summary>
        public bool selected;

        /// <summary>
        /// Position of this icon in rCS.itemSingleReceipt; it is stored in the category's
        /// selectedItemIcon slot so that the next selection can find this icon and clear it.
        /// </summary>
        public int iconNum;

        public void Start()
        {
            // Sets the pressed-state color to white instead of the button's configured pressed
            // tint.
            thisButton.pressed = Color.white;
        }

        public void ButtonOnClick()
        {
            // Counts every click, including those ignored below.
            rCS.debugNum++;

            // Both paths set changingFlag, so clicks that arrive before rCS clears it again are
            // dropped rather than stacking avatar changes.
            if (!rCS.changingFlag)
            {
                if (selected == true)
                {
                    // Deselect path: the Skin through Ear cases break out unchanged, so clicking
                    // the current icon cannot clear those categories.
                    switch (rCS.coordinateCategory)
                    {
                        case CoordinateCategory.Skin:
                            break;
                        case CoordinateCategory.Eye:
                            break;
                        case CoordinateCategory.Eyebrow:
                            break;
                        case CoordinateCategory.Nose:
                            break;
                        case CoordinateCategory.Mouth:
                            break;
                        case CoordinateCategory.Ear:
                            break;
                        // Removing a cheek also hides the color and height panels; -1 marks the
                        // slot empty, the same value the constructor starts it with.
                        case CoordinateCategory.Cheek:
                            Debug.Log("CheekOff");
                            SelectedOff();

                            rCS.changingFlag = true;
                            rCS.itemChangeFlag = true;
                            // Deselection sends the same itemData through AvatarItemSingle as
                            // selection does, but plays SameItemNameTween instead of
                            // BeginingItemNameTween.
                            rCS.AvatarItemSingle(itemData);
                            rCS.SameItemNameTween();
                            rCS.partsColorPanel.SetActive(false);
                            rCS.partsHeightPanel.SetActive(false);

                            rCS.selectedItemIcon.cheek = -1;
                            selected = false;

                            break;
                        // Paint leaves both panels as they are when it is cleared.
                        case CoordinateCategory.Paint:
                            SelectedOff();

                            rCS.changingFlag = true;
                            rCS.itemChangeFlag = true;
                            rCS.AvatarItemSingle(itemData);
                            rCS.SameItemNameTween();

                            rCS.selectedItemIcon.paint = -1;
                            selected = false;

                            break;

                        case CoordinateCategory.Mole:
                            SelectedOff();

                            rCS.changingFlag = true;
                            rCS.itemChangeFlag = true;
                            rCS.AvatarItemSingle(itemData);
                            rCS.SameItemNameTween();

                            rCS.selectedItemIcon.mole = -1;
                            selected = false;

                            break;

                        // Mustache hides only the color panel; the height panel is opened only in
                        // the Cheek case.
                        case CoordinateCategory.Mustache:
                            SelectedOff();

                            rCS.changingFlag = true;
                            rCS.itemChangeFlag = true;
                            rCS.AvatarItemSingle(itemData);
                            rCS.SameItemNameTween();
                            rCS.partsColorPanel.SetActive(false);
                            rCS.selectedItemIcon.mustache = -1;
                            selected = false;


                            break;
                    }
                }
                else if (selected == false)
                {
                    // Select path: this icon's frame and the avatar are updated first, and the
                    // previously chosen icon of the category is cleared afterwards.
                    SelectedOn();
                    rCS.changingFlag = true;
                    rCS.itemChangeFlag = true;
                    rCS.AvatarItemSingle(itemData);
                    rCS.BeginingItemNameTween();

                    // Each case clears the old icon found through its slot index and then stores
                    // iconNum; a slot of -1 skips the clearing.
                    switch (rCS.coordinateCategory)
                    {
                        case CoordinateCategory.Skin:
                            if (rCS.selectedItemIcon.skin >= 0)
                            {
                                rCS.itemSingleReceipt[rCS.selectedItemIcon.skin].iScript.selectedFrame.SetActive(false);
                                rCS.itemSingleReceipt[rCS.selectedItemIcon.skin].iScript.selected = false;
                            }
                            rCS.selectedItemIcon.skin = iconNum;
                            break;
                        case CoordinateCategory.Eye:
                            // Example: eye is 3 and icon 5 is clicked, so icon 3 loses its frame
                            // and its selected flag, and eye becomes 5.
                            if (rCS.selectedItemIcon.eye >= 0)
                            {
                                rCS.itemSingleReceipt[rCS.selectedItemIcon.eye].iScript.selectedFrame.SetActive(false);
                                rCS.itemSingleReceipt[rCS.selectedItemIcon.eye].iScript.selected = false;
                            }
                            rCS.selectedItemIcon.eye = iconNum;
                            break;
                        case CoordinateCategory.Eyebrow:
                            if (rCS.selectedItemIcon.eyebrow >= 0)
                            {
                                rCS.itemSingleReceipt[rCS.selectedItemIcon.eyebrow].iScript.selectedFrame.SetActive(false);
                                rCS.itemSingleReceipt[rCS.selectedItemIcon.eyebrow].iScript.selected = false;
                            }
                            rCS.selectedItemIcon.eyebrow = iconNum;
                            break;
                        case CoordinateCategory.Nose:
                            if (rCS.selectedItemIcon.nose >= 0)
                            {
                                rCS.itemSingleReceipt[rCS.selectedItemIcon.nose].iScript.selectedFrame.SetActive(false);
                                rCS.itemSingleReceipt[rCS.selectedItemIcon.nose].iScript.selected = false;
                            }
                            rCS.selectedItemIcon.nose = iconNum;
                            break;
                        case CoordinateCategory.Mouth:
                            if (rCS.selectedItemIcon.mouth >= 0)
                            {
                                rCS.itemSingleReceipt[rCS.selectedItemIcon.mouth].iScript.selectedFrame.SetActive(false);
                                rCS.itemSingleReceipt[rCS.selectedItemIcon.mouth].iScript.selected = false;
                            }
                            rCS.selectedItemIcon.mouth = iconNum;
                            break;
                        case CoordinateCategory.Ear:
                            Debug.Log("耳！！");
                            if (rCS.selectedItemIcon.ear >= 0)
                            {
                                rCS.itemSingleReceipt[rCS.selectedItemIcon.ear].iScript.selectedFrame.SetActive(false);
                                rCS.itemSingleReceipt[rCS.selectedItemIcon.ear].iScript.selected = false;
                            }
                            rCS.selectedItemIcon.ear = iconNum;
                            break;
                        case CoordinateCategory.Cheek:
                            if (rCS.selectedItemIcon.cheek >= 0)
                            {
                                rCS.itemSingleReceipt[rCS.selectedItemIcon.cheek].iScript.selectedFrame.SetActive(false);
                                rCS.itemSingleReceipt[rCS.selectedItemIcon.cheek].iScript.selected = false;
                            }
                            // A chosen cheek opens the height panel; the cheek deselect case
                            // closes it again.
                            rCS.partsHeightPanel.SetActive(true);
                            Debug.Log("phpTrue");
                            rCS.selectedItemIcon.cheek = iconNum;
                            break;
                        case CoordinateCategory.Paint:
                            if (rCS.selectedItemIcon.paint >= 0)
                            {
                                rCS.itemSingleReceipt[rCS.selectedItemIcon.paint].iScript.selectedFrame.SetActive(false);
                                rCS.itemSingleReceipt[rCS.selectedItemIcon.paint].iScript.selected = false;
                            }
                            rCS.selectedItemIcon.paint = iconNum;
                            break;
                        case CoordinateCategory.Mole:
                            if (rCS.selectedItemIcon.mole >= 0)
                            {
                                rCS.itemSingleReceipt[rCS.selectedItemIcon.mole].iScript.selectedFrame.SetActive(false);
                                rCS.itemSingleReceipt[rCS.selectedItemIcon.mole].iScript.selected = false;
                            }
                            rCS.selectedItemIcon.mole = iconNum;
                            break;
                        case CoordinateCategory.Mustache:
                            if (rCS.selectedItemIcon.mustache >= 0)
                            {
                                rCS.itemSingleReceipt[rCS.selectedItemIcon.mustache].iScript.selectedFrame.SetActive(false);
                                rCS.itemSingleReceipt[rCS.selectedItemIcon.mustache].iScript.selected = false;
                            }
                            rCS.selectedItemIcon.mustache = iconNum;
                            break;
                    }

                    // Set after the switch, whatever the category.
                    selected = true;
                }
            }
        }

        /// <summary>
        /// Only toggles the frame; callers update selected themselves.
        /// </summary>
        public void SelectedOn()
        {
            selectedFrame.SetActive(true);
        }

        public void SelectedOff()
        {
            selectedFrame.SetActive(false);
        }
    }
}
