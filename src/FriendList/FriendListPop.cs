using UnityEngine;

namespace FriendList {
	public class FriendListPop : MonoBehaviour {
		public TweenScale tweenScale;
		public TweenAlpha tweenAlpah;
		public UISprite	spriteBg;
		public UIPlaySound commonBtnSE;
		public FriendList friendList;
		public delegate void PopupDelegate();
		public event PopupDelegate PopupOpen = delegate () {};
		public event PopupDelegate PopupClose = delegate () {};

		public void Open() {
			gameObject.SetActive(true);
			tweenScale.PlayForward();
			tweenAlpah.PlayForward();
		}
		public void OnFinishedFade() {
			if (0.5f < spriteBg.alpha) {
				PopupOpen();
				PopupOpen = delegate () {};
			} else {
				PopupClose();
				PopupClose = delegate () {};
				gameObject.SetActive(false);
			}
		}
		private void _SetButtonEnable(bool isEnable) {
			var buttons = spriteBg.GetComponentsInChildren<UIButton>(false);
			foreach (var button in buttons) {
				button.isEnabled = isEnable;
			}
		}

		public void Close(bool requestFlag = false) {
			commonBtnSE.Play();
			tweenAlpah.PlayReverse();
			tweenScale.PlayReverse();
			if (requestFlag == false) {
				friendList.DisableModal();
			}
		}
	}
}
