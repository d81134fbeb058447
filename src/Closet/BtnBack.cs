/*
 * Loads the top scene after a fade, first asking with a popup when the closet has unsaved changes.
 */
namespace Closet {
    using UnityEngine;

    public class BtnBack : MonoBehaviour {
        public Closet closet;

        public void OnClickEvent() {
            if (this.closet.changeFlag) {
                Common.Popup popup = Common.Popup.Show("変更内容が保存されていません。\nクローゼットに戻って\n保存しますか？", Common.PopupType.OK_Cancel, 100, -5);
                // Only the Cancel handler is attached here, and it leaves for the top scene
                // without saving.
                popup.OnClickCancel += () => {
                    Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.FadeIn(() => { Common.CLifeSceneManager.LoadTopScene(); });
                };
            } else {
                Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.FadeIn(() => { Common.CLifeSceneManager.LoadTopScene(); });
            }
        }
    }
}
