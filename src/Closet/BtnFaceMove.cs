/*
 * Plays a click sound and passes idx to Closet.FacePositionChenge; Start keeps the disabled tint
 * white.
 */
namespace Closet{
	using UnityEngine;

	public class BtnFaceMove : MonoBehaviour {

		public Closet closet;
		public Common.CommonButton commonButton;
		public int idx;
		public UIPlaySound uiPlaySound;
		// Use this for initialization
		void Start () {
			this.commonButton.disabledColor = Common.StringExt.ToColor("FFFFFF");
		}
		
		public void OnClickEvent(){
			uiPlaySound.Play();
			this.closet.FacePositionChenge(this.idx);
		}
	}
}
