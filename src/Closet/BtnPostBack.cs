/*
 * Forwards its click to Closet.CloseCodePostArea.
 */
namespace Closet 
{
    using UnityEngine;
    
    public class BtnPostBack : MonoBehaviour
    {
        public Closet closet;

        public void OnClickEvent()
        {
            this.closet.CloseCodePostArea();
        }
    }
    
}
