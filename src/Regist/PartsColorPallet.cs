/*
 * Runs a paged color palette for the current avatar part: up to three grids of color buttons in a
 * scroll view, centered by UICenterOnChild, with left and right arrows. PCPStart must run first to
 * hook the drag, centering-finished and on-center callbacks. SetColorPallet fills the buttons,
 * decides between two and three pages, centers the page holding the selected index and places the
 * cursor. SetColorSelected passes the choice to rCS.PartsColorSelect unless itemChangeFlag is set,
 * and then clears that flag. page counts from 1.
 */
using UnityEngine;

namespace Regist {
	public class PartsColorPallet : MonoBehaviour {
		public RegistControlScript rCS;

		public UIScrollView uIScrollView;
		public UICenterOnChild uICenterOnChild;

		public GameObject[] grids;

		public UIButton colorRightButton;
		public UIButton colorLeftButton;

		public UIButton[] colorButton;

		public GameObject colorSelectedCursor;

		public int page;
		public int pageCount;

		public uint selected;

		public void PCPStart(){
			uIScrollView.onDragStarted = new UIScrollView.OnDragNotification (OnDragStart);
			// Re-applies the arrows once the centering animation finishes.
			uICenterOnChild.onFinished = delegate(){
				SetRightLeft(page);
			};

			uICenterOnChild.onCenter = CheckRightLeft;
		}

		public void OnDragStart(){
		}

		public void CheckRightLeft(GameObject centerObj){
			// Any other object name leaves page unchanged.
			switch (centerObj.name){
				case ("ColorGrid0"):
					page = 1;
					break;

				case ("ColorGrid1"):
					page = 2;
					break;

				case ("ColorGrid2"):
					page = 3;
					break;
			}
			
			SetRightLeft(page);
		}

		public void SetColorPallet(Color[] colors, uint selectedIndex){
			// Buttons past the end of colors are hidden.
			for (int i=0; i<colorButton.Length; i++) {
				if (i < colors.Length) {
					colorButton [i].gameObject.SetActive (true);
					colorButton [i].defaultColor = colors [i];
					colorButton [i].hover = colors [i];
				} else {
					colorButton [i].gameObject.SetActive (false);
				}

				// Sixteen colors fill two pages of eight, so below 17 the third grid is moved out
				// of the scroll view. Example: 12 colors give pageCount 2, 20 colors give 3.
				if (colors.Length < 17) {
					grids[2].transform.parent = rCS.receiptPanel.transform;
					pageCount = 2;
				} else {
					grids[2].transform.parent = uIScrollView.transform;
					grids[2].transform.localScale = Vector3.one;
					// The third grid is put back in the scroll view at a fixed local offset to the
					// right.
					grids[2].transform.localPosition = Vector2.right*926;
					pageCount = 3;
				}
			}
		
			PageSet(selectedIndex, colors.Length);
			SetColorSelected (selectedIndex);
		}

		/// <summary>
		/// Eight colors per page: index 10 goes to page 2 with either page count. For pageCount 3,
		/// index 16 or above goes to page 3. Other page counts scroll nothing.
		/// </summary>
		public void PageSet(float index, float length){
			if (pageCount == 3) {
				if (index < 8)
					ScrollPage (1);
				else if (index < 16)
					ScrollPage (2);
				else
					ScrollPage (3);
			} else if (pageCount == 2) {
				if (index < 8)
					ScrollPage (1);
				else
					ScrollPage (2);
			}
		}

		public void ScrollPage(int targetPage){
			page = targetPage;
			uICenterOnChild.CenterOn (grids [targetPage - 1].transform);
		}

		/// <summary>
		/// Page 1 shows only the right arrow and page 3 only the left. Page 2 shows both only when
		/// there are three pages.
		/// </summary>
		public void SetRightLeft(int targetPage){
			switch (targetPage - 1) {
			case 0:
				colorLeftButton.gameObject.SetActive (false);
				colorRightButton.gameObject.SetActive (true);
				break;
			case 1:
				switch (pageCount) {
				case 2:
					colorLeftButton.gameObject.SetActive (true);
					colorRightButton.gameObject.SetActive (false);
					break;
				case 3:
					colorLeftButton.gameObject.SetActive (true);
					colorRightButton.gameObject.SetActive (true);
					break;
				}
				break;
			case 2:
				colorLeftButton.gameObject.SetActive (true);
				colorRightButton.gameObject.SetActive (false);
				break;
			}
		}

		/// <summary>
		/// On the last page the right arrow does nothing.
		/// </summary>
		public void RightButtonOnClick(){
			switch (page) {
			case 1:
				SetRightLeft (2);
				ScrollPage (2);
				break;

			case 2:
				if (pageCount == 3) {
					SetRightLeft (3);
					ScrollPage (3);
				}
				break;
			}
		}

		public void LeftButtonOnClick(){
			switch (page) {
			case 2:
				SetRightLeft (1);
				ScrollPage (1);
				break;

			case 3:
				SetRightLeft (2);
				ScrollPage (2);
				break;
			}
		}

		public void SetColorSelected(uint index){
			selected = index;

			// The cursor is reparented under the chosen button and centered on it.
			colorSelectedCursor.transform.parent = colorButton [index].gameObject.transform;
			colorSelectedCursor.transform.localPosition = Vector3.zero;

			// DispItemRegist sets itemChangeFlag on each item click, and while it is set, placing
			// the cursor does not call PartsColorSelect; the flag is cleared either way, so only
			// the first call after an item change skips it.
			if(rCS.itemChangeFlag){

			}
			else{
				rCS.PartsColorSelect(index);
			}
			rCS.itemChangeFlag = false;
		}
	}
}
