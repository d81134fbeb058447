/*
 * Holds one crop synthesis entry. A click stores its button index as a two-digit string on
 * EventDig, then starts synthesis.
 */
using UnityEngine;

namespace EventDig
{
    public class SynthesisItem : MonoBehaviour
    {
        public int btnIDX;
        public Data.EventCropSynthesisData eventCropSynthesisData;
        public EventDig eventDig;
        public UI2DSprite spriteBg;
        public UILabel labelRate;
        public Common.CommonButton btn;

        public void OnClickEvent()
        {
            // This is set before the call so synthesis can read it. Index 3 becomes "03".
            eventDig.tmpAnimName = btnIDX.ToString("00");
            eventDig.synthesisExecuteOnClick(eventCropSynthesisData);
        }
    }
}
