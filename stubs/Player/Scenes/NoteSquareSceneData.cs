/*
 * Stand-in for the NoteSquare scene file's inspector data, which is not part of the source: the
 * panels other than the top start hidden (the receipt panel keeps the unused rows out of sight),
 * the top's mini category tiles (topNoteCategoryList) and the four access-type choices of the input
 * panel are there with their numbers, and both search inputs submit to SearchInputOnSubmit. Taps are
 * left to the Player's `call` command. The reply frame sits in the input panel's form widget, which
 * the edit anchors it to.
 */
using UnityEngine;
using NoteSquare;

namespace Player
{
	public class NoteSquareSceneData : MonoBehaviour
	{
		static readonly uint[] MiniCategories = { 1, 2, 3, 6 };

		void Awake()
		{
			var square = FindObjectOfType<NoteSQControlScript>();
			GameObject[] hidden = { square.categoryPanel, square.listPanel, square.detailPanel, square.agreePanel, square.inputPanel, square.previewPanel,
				square.receiptPanel, square.loadingPanel, square.accessTypePopupPanel, square.otherNotePopupPanel, square.myCommentPopupPanel,
				square.otherCommentPopupPanel, square.sortMenuPopup };
			foreach (GameObject panel in hidden) panel.SetActive(false);
			square.topNoteCategoryList = new NoteSQCategoryPrefabScript[MiniCategories.Length];
			for (int i = 0; i < MiniCategories.Length; i++)
			{
				var tile = new GameObject("miniCategory[" + i + "]").AddComponent<NoteSQCategoryPrefabScript>();
				tile.transform.SetParent(square.topPanel.transform, false);
				tile.nSQCS = square;
				tile.categoryId = MiniCategories[i];
				square.topNoteCategoryList[i] = tile;
			}
			var form = new GameObject("inputForm").AddComponent<UIWidget>();
			form.transform.SetParent(square.inputPanel.transform, false);
			square.replyInputFrame.transform.SetParent(form.transform, false);
			foreach (UIInput input in new[] { square.topSearchInput, square.listSearchInput })
			{
				var submit = new EventDelegate(square, "SearchInputOnSubmit");
				submit.parameters[0].obj = input;
				EventDelegate.Add(input.onSubmit, submit);
			}
			for (uint type = 1; type <= 4; type++)
			{
				var choice = new GameObject("accessType[" + type + "]").AddComponent<NoteSQAccessTypePrefabScript>();
				choice.transform.SetParent(square.accessTypePopupPanel.transform, false);
				choice.accessTypeLabel = new GameObject("accessTypeLabel").AddComponent<UILabel>();
				choice.accessTypeLabel.transform.SetParent(choice.transform, false);
				choice.accessTypeLabel.text = square.SetAccessTypeText(type);
				choice.nSQCS = square;
				choice.accessType = type;
			}
		}
	}
}
