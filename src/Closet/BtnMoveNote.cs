/*
 * Opens the Note scene for the current avatar: static fields record that the closet sent it and
 * which avatar, any other-user selection is cleared, and a closet parameter is set for the scene.
 */
namespace Closet {
    using UnityEngine;

    public class BtnMoveNote : MonoBehaviour {
        public Closet closet;

        public void OnClickEvent() {
            Common.StaticManager.closetNoteFlag = 1;
            // Adding 1 turns the zero-based avatar index into a number starting at 1.
            Common.StaticManager.closetNoteAvatarId = this.closet.currentAvatarIdx + 1;

            Note.LoadOtherUserID.otherUserID = 0;
            Note.LoadOtherUserID.otherUserFlag = 0;
            Note.LoadOtherUserID.otherUserTab = 0;
            Note.ToNoteSceneParam.data = new Note.NoteParamCloset(true, this.closet.currentAvatarIdx + 1);

            Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.FadeIn(() => { Common.CLifeSceneManager.LoadScene("Note"); });
        }
    }
}
