/*
 * Forwards its click to Closet.DispCode with the status set on this button.
 */
namespace Closet {
    using UnityEngine;

    public class BtnCodeMenu : MonoBehaviour {
        public int status;
        public Closet closet;

        public void OnClickEvent() {
            this.closet.DispCode(this.status);
        }
    }
}
