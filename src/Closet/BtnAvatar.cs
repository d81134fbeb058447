/*
 * Handles input on one avatar panel: a tap on the front avatar cycles its viewing angle, and a
 * horizontal drag is summed and handed to AvatarTweenManager.Dragcontrol to rotate the carousel.
 */
namespace Closet {
    using UnityEngine;

    public class BtnAvatar : MonoBehaviour {
        public AvatarTweenManager avatarTweenManager;
        public SmileAvatar.SmileAvatarManager smileAvatarManager;
        private float delta;
        public int idx;

        public void OnClick() {
            // Only acts when angle buttons are enabled and this button's idx is the current
            // avatar.
            if (this.avatarTweenManager.closet.btnAngelEnable && this.idx == avatarTweenManager.closet.currentAvatarIdx) {
                // Keeps the motion and maps angle 0 to 1, 1 to 3, 3 to 2 and 2 to 0, so repeated
                // taps cycle 0, 1, 3, 2; other angles do nothing.
                switch (this.smileAvatarManager.AngleIdx) {
                    case (0): this.smileAvatarManager.MotionChange(this.smileAvatarManager.MotionIdx, 1); break;
                    case (1): this.smileAvatarManager.MotionChange(this.smileAvatarManager.MotionIdx, 3); break;
                    case (2): this.smileAvatarManager.MotionChange(this.smileAvatarManager.MotionIdx, 0); break;
                    case (3): this.smileAvatarManager.MotionChange(this.smileAvatarManager.MotionIdx, 2); break;
                }
            }
        }

        void OnDragStart() {
            this.delta = 0f;
        }

        void OnDrag(Vector2 d) {
            this.delta += d.x;
        }

        void OnDragEnd() {
            avatarTweenManager.Dragcontrol(this.delta);
            this.delta = 0f;
        }
    }
}
