/*
 * Fills a grid with one prefab button per entry in the request helper's category list. Tapping one
 * writes its id into the post data, updates the caller's label and the input's text and hint from
 * that id, and destroys the popup.
 */
using UnityEngine;

namespace Note
{
	public class View_Note_Popup_Category : ViewBase
	{
		NotePostData				targetPostData;
		UILabel						targetLabel;
		UIInput						targetInput;
		UIGrid						categoryGrid;
		public void Init(NotePostData data, UILabel label, UIInput input)
		{
			targetPostData = data;
			targetLabel = label;
			targetInput = input;
			categoryGrid		= GetScript<UIGrid>("CategoryGrid");//タブ入れるグリッド
			EventDelegate.Add(GetScript<UIButton>("ExitButton").onClick, OnClickExit);
			MakeCategoryList();
		}

		void MakeCategoryList()
		{
			foreach(var data in Note_RequestHelper.SharedInstance.categoryList)
			{
				string path			= @"Prefabs/Note/ListItem_Category";
				GameObject	obj		= (GameObject)Instantiate(Resources.Load(path), categoryGrid.transform );

				// Bound by method name with the category id as its argument, so renaming
				// OnClickCategory breaks every button.
				EventDelegate del = new EventDelegate(this,"OnClickCategory"); 
				del.parameters[0].value = data.category_id;
				EventDelegate.Add(obj.GetComponent<UIButton>().onClick, del);

				obj.GetComponentInChildren<UILabel>().text	= data.name;
			}

			// Lays out the children added above; an empty category list leaves the grid empty.
			categoryGrid.Reposition();
		}

		void OnClickCategory(uint id)
		{
			targetPostData.category_id = id;
			targetLabel.text = Note_RequestHelper.SharedInstance.SetCategoryText(id);
			targetInput.label.text	= Note_RequestHelper.SharedInstance.SetLabelByCategory(id);
			targetInput.defaultText	= Note_RequestHelper.SharedInstance.SetLabelByCategory(id);
			OnClickExit();
		}

		void OnClickExit()
		{
			GameObject.Destroy(gameObject);
		}
	}
}
