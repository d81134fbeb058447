/*
 * Forwards its click to Closet.CloseCode.
 */
namespace Closet {
    using UnityEngine;

    public class BtnCodeClose : MonoBehaviour {
        
        public Closet closet;

        public void OnClickEvent() {
            this.closet.CloseCode();
        }
    }
}
