/*
 * Marks one of three height buttons as active by swapping each UIButton's sprite name and
 * disabling the chosen button, then reports the index to rCS.PartsHeightSelect. Index 0 is middle,
 * 1 high, 2 low. Any other index leaves all three enabled but is still reported.
 */
using UnityEngine;

namespace Regist {
	public class PartsHeightPallet : MonoBehaviour {

		public RegistControlScript rCS;

		public UIButton high, middle, low;
	
		private string btFace = "bt_face";

		public void SetHeightSelected(uint index){
			AllReset();

			switch(index){
			case 0:
				Middle();
				break;

			case 1:
				High();
				break;

			case 2:
				Low();
				break;
			}

			rCS.PartsHeightSelect (index);
		}

		public void High(){
			high.normalSprite = btFace + "over_on";
			high.enabled = false;
		}

		public void Middle(){
			middle.normalSprite = btFace + "middle_on";
			middle.enabled = false;
		}

		public void Low(){
			low.normalSprite = btFace + "under_on";
			low.enabled = false;
		}

		public void AllReset(){
				high.normalSprite = btFace + "over_off";
				high.enabled = true;

				middle.normalSprite = btFace + "middle_off";
				middle.enabled = true;

				low.normalSprite = btFace + "under_off";
				low.enabled = true;
		}
	}
}
