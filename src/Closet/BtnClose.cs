/*
 * Closes a modal window by playing its scale and alpha tweens in reverse, then hides the window
 * and the modal panel once the fade ends.
 */
namespace Closet
{
    using UnityEngine;

    public class BtnClose : MonoBehaviour
    {
        public TweenScale tweenScale;
        public TweenAlpha tweenAlpah;

        public Closet closet;

        public GameObject targetObj;
        public GameObject modalPanel;

        public UISprite spriteBg;

        /**
         * 閉じるボタンクリック
         */
        public void OnClickEvent()
        {
            // Modal内のボタンを無効
            closet.EnableModal(false, false);
            
            this.tweenAlpah.PlayReverse();
            this.tweenScale.PlayReverse();
        }

        /**
         *  フェード終了時に非表示に設定
         */
        public void OnFinishedFade()
        {
            // The window is hidden only when the background is below full opacity, so a fade that
            // ends fully opaque leaves it shown.
            if (1f > spriteBg.alpha)
            {
                 targetObj.SetActive(false);
                 // Modalパネルを非表示に
                 modalPanel.SetActive(false);
            }
        }

        /// <summary>
        /// Sets the enabled state of the UIButtons in active children only, since inactive ones are
        /// excluded.
        /// </summary>
        private void _SetButtonEnable(bool isEnable)
        {
            foreach (UIButton btn in targetObj.GetComponentsInChildren<UIButton>(false))
            {
                btn.isEnabled = isEnable;
            }
        }
    }
}
