/*
 * Shows a blood type choice popup over a profile editor and writes the chosen value and label back
 * to it. OpenPanel marks the saved choice and plays the fade-in; a choice or close plays it in
 * reverse; OnfinishFade then alternates between enabling the buttons and hiding the panel.
 */
using UnityEngine;

namespace Profile
{
	public class ProfileBloodTypeManager : MonoBehaviour {
	
		public ProfileEdit profileEdit;
		public UIButton[] typeButtonList;
		public GameObject selectedSprite;
		
		public TweenAlpha tweenAlpha;
		public TweenScale tweenScale;
	
		bool fadeFlag = false;
	
		public void OpenPanel()
		{
			// Buttons stay disabled until the fade-in ends and OnfinishFade turns them on.
			for(int i = 0 ; i < typeButtonList.Length ; i++){
				typeButtonList[i].enabled =  false;
			}
		
			// Values 1 to 5 map to button index value-1, e.g. 3 marks the third button; 0 means
			// none saved, so the marker is hidden.
			if(profileEdit.savedBloodType != 0)
			{
				selectedSprite.transform.parent = typeButtonList[profileEdit.savedBloodType-1].transform;
				selectedSprite.transform.localPosition = new Vector3(0, -50, 0);
				selectedSprite.SetActive(true);
			}
			else
			{
				selectedSprite.SetActive(false);
			}
		
			gameObject.SetActive(true);
			tweenAlpha.PlayForward();
			tweenScale.PlayForward();
		}
	
		public void OnfinishFade()
		{
			// fadeFlag is false after opening, so the first call ends the fade-in and the next
			// ends the reverse fade.
			if(fadeFlag)
			{
				gameObject.SetActive(false);
				profileEdit.DisablePopModal();
				fadeFlag = false;
			}
			else
			{
				for(int i = 0 ; i < typeButtonList.Length ; i++){
					typeButtonList[i].enabled =  true;
				}
				
				fadeFlag = true;
			}
		}
		
		public void OnClickClose()
		{
			tweenAlpha.PlayReverse();
			tweenScale.PlayReverse();
		
		}
		public void OnClickTypeA ()
		{
			// Marks the profile as changed and not yet saved before storing code 1.
			profileEdit.profileChangedFlag = true;
			profileEdit.savedEditFlag = false;
		
			profileEdit.savedBloodType = 1;
			profileEdit.labelBloodType.text = "A型";
			OnClickClose();
		}
		public void OnClickTypeB()
		{
			profileEdit.profileChangedFlag = true;
			profileEdit.savedEditFlag = false;
			
			profileEdit.savedBloodType = 2;
			profileEdit.labelBloodType.text = "B型";
			OnClickClose();
		}
		public void OnClickTypeO()
		{
			profileEdit.profileChangedFlag = true;
			profileEdit.savedEditFlag = false;
			
			profileEdit.savedBloodType = 3;
			profileEdit.labelBloodType.text = "O型";
			OnClickClose();
		}
		public void OnClickTypeAB()
		{
			profileEdit.profileChangedFlag = true;
			profileEdit.savedEditFlag = false;
			
			profileEdit.savedBloodType = 4;
			profileEdit.labelBloodType.text = "AB型";
			OnClickClose();
		}
		public void OnClickUnKnown()
		{
			profileEdit.profileChangedFlag = true;
			profileEdit.savedEditFlag = false;
			
			profileEdit.savedBloodType = 5;
			profileEdit.labelBloodType.text = "わからない";
			OnClickClose();
		}
	
	}
}
