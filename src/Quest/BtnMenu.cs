/*
 * Plays the click sound, then asks the Quest object to switch to the menu given by this button's
 * index.
 */
namespace Quest
{
    using UnityEngine;
    
    public class BtnMenu : MonoBehaviour
    {
        public int btnIdx;
        public Quest quest;
        public UIPlaySound btnSE;

        public BtnMenu()
        {
        }

        public void OnClickEvent()
        {
            this.btnSE.Play();
            this.quest.ChangeMenu(this.btnIdx);
        }
    }
}
