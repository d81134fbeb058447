/*
 * One of a pair of sort buttons: a click disables this button, enables the other, plays a sound
 * and passes status to Closet.SortExec.
 */
namespace Closet{
	using UnityEngine;

	public class BtnSortExec : MonoBehaviour {
		
		public int status;
		public int tweenStatus;
		
		public Closet closet;
		public UIPlaySound sound;
		public Common.CommonButton thisBtn;
		public Common.CommonButton anotherBtn;

		// Use this for initialization
		void Start () {
			this.thisBtn.disabledColor = Common.StringExt.ToColor("FFFFFF");
			// The button with status 0 starts disabled, which marks it as the initial selection.
			if(status == 0){
				this.thisBtn.isEnabled = false;
			}
		}
		
		public void OnClickEvent(){
			this.anotherBtn.isEnabled = true;
			this.thisBtn.isEnabled = false;

			sound.Play();
			this.closet.SortExec(this.status);
		}
	}
}
