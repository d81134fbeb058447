/*
 * Holds one crop exchange entry and, when clicked, hands that entry to the linked EventDig to
 * perform the exchange.
 */
using UnityEngine;

namespace EventDig
{
    public class ExchangeItem : MonoBehaviour
    {
        public Data.EventCropExchangeData eventCropExchangeData;
        public EventDig eventDig;
        public UI2DSprite spriteBg;
        public Common.CommonButton btn;

        public void OnClickEvent()
        {
            eventDig.EventCropExchange(eventCropExchangeData);
        }
    }
}
