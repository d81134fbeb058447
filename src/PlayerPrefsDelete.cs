/*
 * Shows a confirmation popup, then erases every saved PlayerPrefs key.
 */
using UnityEngine;

public class PlayerPrefsDelete : MonoBehaviour {
	public void PPDelete(){
		Common.Popup.Show("PlayerPrefsを削除しました", Common.PopupType.OK, 100, -5);
		PlayerPrefs.DeleteAll();
	}
}
