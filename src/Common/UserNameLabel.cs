/*
 * Sets the name-plate sprite to one of two names, either by whether StaticManager reports the
 * player's own room or, in ChangeSprite, by a flag that picks the own-room sprite when it is 0.
 */
namespace Common {
	using UnityEngine;

	public class UserNameLabel : MonoBehaviour {

		public UISprite sp;

		private void Start() {
			this.SetSprite();
		}

		public void SetSprite() {
			if( StaticManager.roomIsMyRoom ) {
				this.sp.spriteName = "bg_mastername";
			} else {
				this.sp.spriteName = "bg_taninname";
			}
		}

		public void ChangeSprite( int spFlag ) {
			if( spFlag == 0 ) {
				this.sp.spriteName = "bg_mastername";
			} else {
				this.sp.spriteName = "bg_taninname";
			}
		}
	}
}
