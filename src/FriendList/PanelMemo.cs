using UnityEngine;
using System;

namespace FriendList {
	public class PanelMemo : FriendListPop {
		//InputField
		public UIInput			uiInput;

		public int idx;

		public void Init(string stMemo, int i) {
			idx = i;
			uiInput.value = stMemo;
		}

		public void InputChange() {
			uiInput.value = uiInput.value.Replace("\n", string.Empty).Replace("\r", string.Empty);
		}

		public void SaveExec() {
			friendList.FriendNoteUpdateExecute(idx);
			Close();
		}
	}
}
