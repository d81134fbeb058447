/*
 * Forwards its click to Closet.SaveAvatar.
 */
namespace Closet 
{
    using UnityEngine;

    public class BtnSave : MonoBehaviour
    {
        public Closet closet;

        public void OnClickEvent()
        {
            this.closet.SaveAvatar();
        }
    }
}
