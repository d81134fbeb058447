/*
 * Skips both typewriter effects to their end, showing the full text, and sets the registration
 * controller's tecFlag.
 */
using UnityEngine;

namespace Regist {
	public class TypewriterEffectControl : MonoBehaviour {
		public RegistControlScript rCS;
		public UILabel oL0;
		public UILabel oL1;
		public TypewriterEffect tE0;
		public TypewriterEffect tE1;

		public void OnClick() {
			rCS.tecFlag = true;
			oL0.gameObject.SetActive(true);
			oL1.gameObject.SetActive(true);
			oL0.alpha = 1;
			oL1.alpha = 1;
			tE0.Finish();
			tE1.Finish();
			tE0.enabled = false;
			tE1.enabled = false;
		}

		/// <summary>
		/// Unlike OnClick, this leaves label activation alone and finishes only tE1.
		/// </summary>
		public void TecFinish() {
			rCS.tecFlag = true;
			oL0.alpha = 1;
			oL1.alpha = 1;
			tE1.Finish();
			tE0.enabled = false;
			tE1.enabled = false;
		}
	}
}
