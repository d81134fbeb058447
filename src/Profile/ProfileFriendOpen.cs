/*
 * Each option button keeps its index and selection sprite, and on click passes that index to its
 * manager's SelectEvent.
 */
namespace Profile
{
    using UnityEngine;
    
    public class ProfileFriendOpen : MonoBehaviour
    {
        public int idx;
        public ProfileFriendOpenManager profileFriendOpenManager;
        public GameObject spriteSelect;

        public ProfileFriendOpen()
        {
        }

        public void OnClickEvent()
        {
            this.profileFriendOpenManager.SelectEvent(this.idx);
        }
    }
}
