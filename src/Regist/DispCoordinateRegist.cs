/*
 * Icon button for one item set. Clicking it while unselected, and while no change is in progress,
 * clears the previously selected icon through rCS's itemSetReceipt, applies this set to the
 * avatar, shows this frame and records this icon as selected.
 */
using UnityEngine;
using Regist;

namespace Regist
{
    public class DispCoordinateRegist : MonoBehaviour
    {
        public RegistControlScript rCS;
        // Selected
        public bool selected;
        public int iconNum;
        public UIDragScrollView uIDragScrollView;

        public GameObject selectedFrame;

        public Data.SetItemData setItemData;
        public UI2DSprite itemImageSprite;

        public UIButton thisButton;

        public void Start()
        {
            // The pressed tint stays white.
            thisButton.pressed = Color.white;
        }

        // Button OnClick
        public void ButtonOnClick()
        {
            // Clicks are ignored while rCS.changingFlag is set; this handler sets the flag before
            // it applies the set.
            if (!rCS.changingFlag)
            {
                if (!selected)
                {
                    // Unselected
                    if (rCS.selectedItemIcon.set >= 0)
                    {
                        // A set index of zero or more names the previously selected icon, which is
                        // cleared here first.
                        rCS.itemSetReceipt[rCS.selectedItemIcon.set].iScript.selectedFrame.SetActive(false);
                        rCS.itemSetReceipt[rCS.selectedItemIcon.set].iScript.selected = false;
                    }

                    rCS.changingFlag = true;
                    rCS.itemChangeFlag = true;
                    rCS.AvatarItemSet(setItemData);
                    SelectedOn();
                    // Records this icon's index so the next selection can clear it.
                    rCS.selectedItemIcon.set = iconNum;
                    selected = true;
                }
            }
        }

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
