using UnityEngine;
using System.Collections;

namespace FriendList {
	public class ResponceInput : MonoBehaviour {

		public UIInput uiInput;
		string inputValue;

		public void OnClick() {
			StartCoroutine(SetWait());
		}

		IEnumerator SetWait() {
			yield return uiInput.isSelected;
			inputValue = uiInput.value;
			uiInput.value = null;
			uiInput.value += inputValue;
		}
	}
}
