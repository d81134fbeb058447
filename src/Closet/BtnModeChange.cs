/*
 * Switches the closet between clothing and face editing, flipping the button with BtnRotation's
 * animation.
 */
namespace Closet{
	using UnityEngine;
	
	public class BtnModeChange : BtnRotation {
		
		public Closet closet;

		public int BTN_STATUS_CLOTH;
		public int BTN_STATUS_FACE;

		// Use this for initialization
		void Start () {
			
			btnName1 = "bt_c_facechange";
			btnName2 = "bt_c_dressup";
			// These values match BtnRotation's two states; the flipped status is passed to
			// Closet.ModeChange.
			BTN_STATUS_CLOTH = 1;
			BTN_STATUS_FACE = -1;
			this.init();
			
		}
		
		public void OnTouchEvent(){
			if(closet.readyFlag == 0){
				this.btnStatus = this.btnStatus * -1;
				this.TweenStart();
				closet.ModeChange(this.btnStatus);
			}
		}
	}
}
