/*
 * Strips CR and LF characters from a UIInput's text, keeping a multiline field single-line.
 */
using UnityEngine;

namespace Regist {
	public class InputNewLineDelete : MonoBehaviour {//複数行の入力ができるインプットを、改行禁止にしたときに必要なスクリプト

		public UIInput input;
		//OnSelectでNewLineDeleteを呼び出す
		public void NewLineDelete(){
			input.value = input.value.Replace("\r", string.Empty).Replace("\n", string.Empty);
		}
	}
}
