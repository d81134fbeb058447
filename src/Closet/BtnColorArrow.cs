/*
 * A page arrow that asks ColorPalletManager to show the page number set in nextPage.
 */
namespace Closet {
    using UnityEngine;

    public class BtnColorArrow : MonoBehaviour {
        public ColorPalletManager colorPalletManager;
        public int nextPage;


        public void OnClickEvent() {
            this.colorPalletManager.ChangePage(this.nextPage);
        }
    }
}
