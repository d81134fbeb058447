/*
 * Deactivates the closePanel object whenever OnClick is called.
 */
using UnityEngine;

namespace Talk
{
    public class ClosePanelScript : MonoBehaviour
    {

        public GameObject closePanel;

        public void OnClick()
        {
            closePanel.SetActive(false);
        }
    }
}
