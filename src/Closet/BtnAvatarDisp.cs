/*
 * Toggles the avatar display with BtnRotation's flip animation and keeps the button state in step
 * with the closet.
 */
namespace Closet {
	using UnityEngine;

	public class BtnAvatarDisp : BtnRotation {

		public Closet closet;
		
		// Use this for initialization
		void Start () {

			btnName1 = "bt_ava_off";
			btnName2 = "bt_ava_on";
			this.init();
		}
		
		public void OnTouchEvent(){
			if(closet.readyFlag == 0){
				// Status flips between 1 and -1; taps are ignored while readyFlag is nonzero.
				this.btnStatus = this.btnStatus * -1;
				this.TweenStart();
				closet.ChangeAvatarDisp();
			}
		}

		/// <summary>
		/// Sets the state without animation; 1 shows btnName1 and any other value shows btnName2.
		/// </summary>
		public void ChangeStatus(int s){
			this.btnStatus = s;
			if(this.btnStatus == 1){
				this.sp.spriteName = this.btnName1;
				this.btn.normalSprite = this.btnName1;
			}else{
				this.sp.spriteName = this.btnName2;
				this.btn.normalSprite = this.btnName2;
			}
		}
	}
}
