/*
 * Forwards a click on one month or day entry to the manager, passing its kind and position.
 */
using UnityEngine;

namespace Profile
{
	public class ProfileBirth : MonoBehaviour 
	{
		public int type;
		public int idx;
		public UILabel label;
		public UISprite spriteSelect;
		
		public ProfileBirthManager profileBirthManager;
		
		public void OnClickEvent()
		{
			profileBirthManager.CheckSelect(type, idx);
		
		}
	}
}
