using UnityEngine;
using Data;

namespace Note
{
	/// <summary>
	/// One category in NoteControlScript's category list; a click picks it.
	/// </summary>
	public class CategoryPrefabScript : MonoBehaviour
	{
		[System.NonSerialized]
		public NoteControlScript nCS;
		[System.NonSerialized]
		public CategoryData categoryData;

		public UILabel categoryNameLabel;

		public void WriteCategoryData(CategoryData cD, NoteControlScript nC)
		{
			categoryData = cD;
			nCS = nC;
			categoryNameLabel.text = categoryData.name;
		}

		public void CategoryButtonOnClick()
		{
			nCS.SelectCategory(categoryData);
		}
	}
}
