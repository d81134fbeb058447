/*
 * Builds month and day picker lists by cloning one template entry each, and tracks the highlighted
 * month and day by index in selectM and selectD. Entry clicks reach CheckSelect, which moves the
 * highlight and passes day choices through CheckDay to clamp them to the month's length.
 */
using UnityEngine;

namespace Profile
{
	public class ProfileBirthManager : MonoBehaviour 
	{
		public UIGrid uiGridMonth;
		public UIGrid uiGridDay;
		public GameObject month;
		public GameObject day;
		
		public UIScrollView uIScrollViewMonth;
		public UIScrollView uIScrollViewDay;
		
		public ProfileBirth[] profileBirthM;
		public ProfileBirth[] profileBirthD;
		
		public int selectM;
		public int selectD;
		// Use this for initialization
		void Start ()
		{
			// Element 0 of each array is the template itself, so its label and idx come from the
			// scene, not from the loops below.
			profileBirthM = new ProfileBirth[12];	
			profileBirthD = new ProfileBirth[31];
			
			selectM = selectD = 0; 
			
			profileBirthM[0] = month.GetComponent<ProfileBirth>();
			for(int i=1 ; i<12 ; ++i)
			{
				profileBirthM[i] = NGUITools.AddChild(uiGridMonth.gameObject , month).GetComponent<ProfileBirth>();
				// Clone i shows i+1, e.g. i=1 gives "2月", so indices are zero-based months.
				profileBirthM[i].label.text = (i+1)+"月";
				profileBirthM[i].idx = i;
			}
			uIScrollViewMonth.ResetPosition();
			profileBirthM[0].spriteSelect.gameObject.SetActive(true);
			
			profileBirthD[0] = day.GetComponent<ProfileBirth>();
			for(int i=1 ; i<31 ; ++i)
			{
				profileBirthD[i] = NGUITools.AddChild(uiGridDay.gameObject , day).GetComponent<ProfileBirth>();
				profileBirthD[i].label.text = (i+1)+"日";
				profileBirthD[i].idx = i;
			}
			uIScrollViewDay.ResetPosition();
			profileBirthD[0].spriteSelect.gameObject.SetActive(true);
		}
		public void initSelect()
		{
			// Skips when the arrays are empty; otherwise clears both highlights and returns them
			// to index 0.
			if(profileBirthM.Length > 0)
			{
				profileBirthM[selectM].spriteSelect.gameObject.SetActive(false);
				profileBirthD[selectD].spriteSelect.gameObject.SetActive(false);
				selectM = selectD = 0;
				profileBirthM[0].spriteSelect.gameObject.SetActive(true);
				profileBirthD[0].spriteSelect.gameObject.SetActive(true);
			}
		}
		public void CheckSelect(int type, int idx)
		{
			if(profileBirthM.Length > 0)
			{
				if(type == 0)
				{
					profileBirthM[selectM].spriteSelect.gameObject.SetActive(false);
					profileBirthM[idx].spriteSelect.gameObject.SetActive(true);
					selectM = idx;
					// Re-clamps the current day after a month change, so a selected 31st becomes
					// the 30th in a shorter month.
					CheckDay(selectD);
				}
				else
				{
					CheckDay(idx);
				}
			}
		}
		
		void CheckDay(int idx)
		{
			// Hides the old highlight before selectD is replaced.
			profileBirthD[selectD].spriteSelect.gameObject.SetActive(false);
			switch(selectM)
			{
			// Index 1 is the second month: day indices above 28 clamp to 28, the 29th.
			case 1:
				if(idx > 28)
				{
					profileBirthD[28].spriteSelect.gameObject.SetActive(true);
					selectD = 28;
				}
				else
				{
					profileBirthD[idx].spriteSelect.gameObject.SetActive(true);
					selectD = idx;
				}
				break;
			// These indices show months 4, 6, 9 and 11; index 30, the 31st, clamps to 29, the
			// 30th.
			case 3:
			case 5:
			case 8:
			case 10:
				if(idx == 30)
				{
					profileBirthD[29].spriteSelect.gameObject.SetActive(true);
					selectD = 29;
				}
				else
				{
					profileBirthD[idx].spriteSelect.gameObject.SetActive(true);
					selectD = idx;
				}
				break;
			default:
				profileBirthD[idx].spriteSelect.gameObject.SetActive(true);
				selectD = idx;
				break;
			}
		}
	}
}
