/*
 * Opens a modal window by enabling the modal, activating the window and playing its scale and
 * alpha tweens forward.
 */
namespace Closet
{
    using UnityEngine;

    public class BtnWindowOpen : MonoBehaviour
    {
        public TweenScale tweenScale;
        public TweenAlpha tweenAlpah;

        public Closet closet;

        public void OnClickEvent()
        {
            // Clicks are ignored while readyFlag is nonzero.
            if (closet.readyFlag == 0)
            {
                closet.EnableModal(true, false);

                tweenScale.gameObject.SetActive(true);
                tweenScale.PlayForward();
                tweenAlpah.PlayForward();
            }
        }
    }
}
