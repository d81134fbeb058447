/*
 * Base for two-state buttons that flip: the x scale shrinks to 0 in 0.1 seconds, CompleteTween
 * swaps the sprite to match btnStatus, then the button grows back. Subclasses set btnName1 and
 * btnName2 before calling init.
 */
namespace Closet{

	using UnityEngine;
	using System.Collections;

	public class BtnRotation : MonoBehaviour {
		
		protected string btnName1;
		protected string btnName2;
		
		private Hashtable scaleHash;
		private Hashtable scaleHash2;
		
		protected int btnStatus;
		
		/// <summary>
		/// Using 1 and -1 lets subclasses flip the state by multiplying by -1.
		/// </summary>
		protected const int BTN_STATUS_1 = 1;
		protected const int BTN_STATUS_2 = -1;
		
		protected UISprite sp;
		protected UIButton btn;
		
		protected void init(){
			this.sp = this.gameObject.GetComponent<UISprite>();
			this.btn = this.gameObject.GetComponent<UIButton>();
			
			btnStatus = BTN_STATUS_1;
			
			this.scaleHash = new Hashtable();
            this.scaleHash.Add("x", 0f);
            this.scaleHash.Add("time", 0.1f);
            this.scaleHash.Add("islocal", true);
            // Only the shrink calls CompleteTween, so the sprite changes while the button is at
            // zero width.
            this.scaleHash.Add("oncompletetarget", this.gameObject);
            this.scaleHash.Add("oncomplete", "CompleteTween");
            this.scaleHash.Add("easetype",iTween.EaseType.linear);
            
            this.scaleHash2 = new Hashtable();
            this.scaleHash2.Add("x", 1f);
            this.scaleHash2.Add("time", 0.1f);
            this.scaleHash2.Add("islocal", true);
            this.scaleHash2.Add("easetype",iTween.EaseType.linear);
		}
		
		protected void TweenStart(){

			if(this.sp == null){
				//2回目以降ならnullではなくなるが初回はOnTouchEventでnull参照になる
				this.init();
			}
					

			iTween.ScaleTo(this.gameObject, scaleHash);
		}
		
		/// <summary>
		/// Status 1 shows btnName1 and any other value shows btnName2, then the button scales back
		/// to full width.
		/// </summary>
		private void CompleteTween(){
			
			if(this.btnStatus == BTN_STATUS_1){
				this.sp.spriteName = this.btnName1;
				this.btn.normalSprite = this.btnName1;
			}else{
				this.sp.spriteName = this.btnName2;
                this.btn.normalSprite = this.btnName2;
			}
			iTween.ScaleTo(this.gameObject, scaleHash2);
		}
	}
}
