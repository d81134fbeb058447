/*
 * Drives the avatar-part category bar: arrow hints on a paged scroll view and per-category button
 * looks. SCBStart must be called to hook the drag and centring callbacks. Each category method
 * shows its button's odd-numbered sprite and switches off that UIButton component. AllReset gives
 * every button back its even-numbered sprite and turns each component on again.
 */
using UnityEngine;

namespace Regist {
	public class ScrollCategoryButton : MonoBehaviour {
		public UIScrollView uiScrollView;
		public UICenterOnChild uiCenterOnChild;
		public GameObject leftArrow;
		public GameObject rightArrow;
		public UIButton set;
		public UIButton outline;
		public UIButton eye;
		public UIButton brow;
		public UIButton nose;
		public UIButton mouse;
		public UIButton ear;
		public UIButton cheek;
		public UIButton paint;
		public UIButton mole;
		public UIButton beard;

		private string btCategory = "bt_ncategory";

		public void SCBStart() {
			uiScrollView.onDragStarted = OnDragStart;
			uiCenterOnChild.onCenter = CheckRightLeft;
		}

		public void OnDragStart() {
			// Both arrows stay hidden until CheckRightLeft runs again.
			leftArrow.SetActive(false);
			rightArrow.SetActive(false);
		}

		public void CheckRightLeft(GameObject centerObj) {
			// Reads the last character of the centred child's name as a digit, which int.Parse
			// requires: ending in 1 shows only the right arrow, 2 only the left, and any other
			// digit leaves both arrows as they are.
			switch (int.Parse(centerObj.name.Substring (centerObj.name.Length - 1, 1))) {
			case 1:
				leftArrow.SetActive (false);
				rightArrow.SetActive (true);
				break;
			case 2:
				leftArrow.SetActive (true);
				rightArrow.SetActive (false);
				break;
			}
		}

		public void Set() {
			// For example, Set shows bt_ncategory01 and AllReset puts back 02; Mouth uses the
			// mouse field and Mustache the beard field.
			set.normalSprite = btCategory + "01";
			set.enabled = false;
		}

		public void Skin() {
			outline.normalSprite = btCategory + "03";
			outline.enabled = false;
		}

		public void Eye() {
			eye.normalSprite = btCategory + "05";
			eye.enabled = false;
		}

		public void Eyebrow() {
			brow.normalSprite = btCategory + "07";
			brow.enabled = false;
		}

		public void Nose() {
			nose.normalSprite = btCategory + "09";
			nose.enabled = false;
		}

		public void Mouth() {
			mouse.normalSprite = btCategory + "11";
			mouse.enabled = false;
		}

		public void Ear() {
			ear.normalSprite = btCategory + "13";
			ear.enabled = false;
		}

		public void Cheek() {
			cheek.normalSprite = btCategory + "15";
			cheek.enabled = false;
		}

		public void Paint() {
			paint.normalSprite = btCategory + "17";
			paint.enabled = false;
		}

		public void Mole() {
			mole.normalSprite = btCategory + "19";
			mole.enabled = false;
		}

		public void Mustache() {
			beard.normalSprite = btCategory + "21";
			beard.enabled = false;
		}

		public void AllReset() {
			set.normalSprite = "bt_ncategory02";
			set.enabled = true;
			outline.normalSprite = "bt_ncategory04";
			outline.enabled = true;
			eye.normalSprite = "bt_ncategory06";
			eye.enabled = true;
			brow.normalSprite = "bt_ncategory08";
			brow.enabled = true;
			nose.normalSprite = "bt_ncategory10";
			nose.enabled = true;
			mouse.normalSprite = "bt_ncategory12";
			mouse.enabled = true;
			ear.normalSprite = "bt_ncategory14";
			ear.enabled = true;
			cheek.normalSprite = "bt_ncategory16";
			cheek.enabled = true;
			paint.normalSprite = "bt_ncategory18";
			paint.enabled = true;
			mole.normalSprite = "bt_ncategory20";
			mole.enabled = true;
			beard.normalSprite = "bt_ncategory22";
			beard.enabled = true;
		}
	}
}
