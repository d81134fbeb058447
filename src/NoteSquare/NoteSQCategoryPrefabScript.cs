/*
 * Draws a category tile with its name, note count and icon. A click records the category on the
 * control script and asks it for that category's notes, newest first. viewButtonOnClick reads the
 * stored category data, while MiniButtonOnClick uses the separate categoryId field.
 */
using UnityEngine;
using Data;

namespace NoteSquare
{
    public class NoteSQCategoryPrefabScript : MonoBehaviour
    {
        [System.NonSerialized]
        public NoteSQControlScript nSQCS;
        [System.NonSerialized]
        public NoteCategoryData noteCategoryData;

        public UISprite thisSprite;
        public UIButton viewButton;
        public UILabel categoryNameLabel;
        public UILabel countLabel;

        [System.NonSerialized]
        public uint categoryId;

        public void WriteCategoryData(NoteCategoryData nD, NoteSQControlScript nC)
        {
            noteCategoryData = nD;
            nSQCS = nC;
            // The count is followed by 件, so 12 notes shows "12件".
            countLabel.text = noteCategoryData.note_count.ToString() + "件";
            categoryNameLabel.text = nSQCS.SetCategoryText(noteCategoryData.category_id);
            SetCategorySprite(noteCategoryData.category_id);
        }

        public void SetCategorySprite(uint categoryId)
        {
            // Pads single digits so sprite names always have two digits: 3 gives "icon_category03"
            // and 12 gives "icon_category12".
            if (categoryId < 10)
            {
                thisSprite.spriteName = "icon_category0"+categoryId.ToString();
            }
            else
            {
                thisSprite.spriteName = "icon_category"+categoryId.ToString();
            }
        }

        public void viewButtonOnClick()
        {
            nSQCS.savedCategoryNumber = noteCategoryData.category_id;
            nSQCS.RequestNoteMarketplaceCategory(noteCategoryData.category_id, "created", "desc");
        }

        public void MiniButtonOnClick()
        {
            // Uses the categoryId field instead of noteCategoryData, so this button works on tiles
            // that never had WriteCategoryData called.
            nSQCS.savedCategoryNumber = categoryId;
            nSQCS.RequestNoteMarketplaceCategory(categoryId, "created", "desc");
        }
    }
}
