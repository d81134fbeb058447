/*
 * Opens and closes a popup by running its scale and alpha tweens forward or in reverse.
 * OnFinishedFade deactivates the object only once the modal backdrop's alpha is below half, so a
 * faded-out popup is hidden.
 */
using UnityEngine;

namespace Garden{
	public class EventPopup2 : MonoBehaviour {
		public UI2DSprite spriteTitle;
		public UILabel label;

		public UISprite spriteModalPop;
		public TweenAlpha tweenAlphaModalPop;
		public TweenScale tweenScalePop;
		public TweenAlpha tweenAlphaPop;

		public UI2DSprite[] spriteDisps;
		public UILabel[] labelCounts;
		public UIGrid gridDisp;

		public void OpenPop(){
			gameObject.SetActive( true );
			tweenScalePop.PlayForward();
			tweenAlphaPop.PlayForward();
			tweenAlphaModalPop.PlayForward();
		}

		public void OnFinishedFade(){
			if( 0.5f > spriteModalPop.alpha ){
				gameObject.SetActive( false );
			}
		}

		public void ClosePop(){
			tweenScalePop.PlayReverse();
			tweenAlphaPop.PlayReverse();
			tweenAlphaModalPop.PlayReverse();
		}
	}
}
