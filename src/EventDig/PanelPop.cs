/*
 * Fades a popup and its modal backdrop in or out together, and hides the popup object once a fade
 * leaves the backdrop mostly transparent.
 */
using UnityEngine;

namespace EventDig
{
    public class PanelPop : MonoBehaviour
    {
        public EventDig eventDig;

        public UI2DSprite spriteTitle;
        public UILabel label;
        public UISprite spriteModalPop;
        public TweenAlpha tweenAlphaModalPop;
        public TweenAlpha tweenAlphaPop;

        public UI2DSprite[] spriteDisps;
        public UIGrid gridDisp;

        public void OpenPop()
        {
            this.gameObject.SetActive(true);
            this.tweenAlphaPop.PlayForward();
            this.tweenAlphaModalPop.PlayForward();
        }

        public void OnFinishedFade()
        {
            // Runs when a fade ends. The popup is hidden only if the backdrop alpha is under 0.5:
            // alpha 0.0 hides it, and 1.0 keeps it shown.
            if (0.5f > this.spriteModalPop.alpha)
            {
                this.gameObject.SetActive(false);
            }
        }

        public void ClosePop()
        {
            this.tweenAlphaPop.PlayReverse();
            this.tweenAlphaModalPop.PlayReverse();
            // The event reload starts as soon as the closing fade begins, not after it ends.
            eventDig.ReLoadEvent();
        }
    }
}
