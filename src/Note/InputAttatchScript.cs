/*
 * On click, gets the UIInput on this object once; a coroutine then clears its value and appends
 * the saved text back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;


namespace Note
{
	public class InputAttatchScript : MonoBehaviour
	{
		private UIInput uiInput;
		private string inputValue;
		
		// Inputがクリックされたとき
		public void OnClick()
		{
			if (uiInput == null)
			{
				uiInput = gameObject.GetComponent<UIInput>();
			}
			
			StartCoroutine(SetWait());
		}
		
		// 少し待つ
		private IEnumerator SetWait ()
		{
			// Yielding a bool makes Unity resume one frame later; the value itself is not waited
			// on.
			yield return uiInput.isSelected;
			inputValue = uiInput.value;
			uiInput.value = null;       // ここで入力した文字を空にする
			uiInput.value += inputValue;
		}
	}
}
