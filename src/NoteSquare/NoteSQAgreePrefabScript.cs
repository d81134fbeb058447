/*
 * Shows one user who agreed with a note. WriteAgreeData only stores the data and the control
 * script. WriteAgreeDetail also fills in the name, the agree time and the visit button. The avatar
 * button opens that user's profile under the control's UI root, and the visit button fades out and
 * loads that user's room.
 */
using UnityEngine;
using Data;

namespace NoteSquare
{
    public class NoteSQAgreePrefabScript : MonoBehaviour
    {
        [System.NonSerialized]
        private NoteSQControlScript nSQCS;
        [System.NonSerialized]
        public AgreeUserData agreeUserData;

        public UIButton avatarButton;
        public UIButton visitButton;
        public UILabel nameLabel;
        public UILabel dateLabel;

        public void WriteAgreeData(AgreeUserData aD, NoteSQControlScript nC)
        {
            nSQCS = nC;
            agreeUserData = aD;
        }

        public void WriteAgreeDetail(AgreeUserData aD, NoteSQControlScript nC)
        {
            nSQCS = nC;
            agreeUserData = aD;
            nameLabel.text = agreeUserData.user_data.name;
            dateLabel.text = Note.TimeStamp.TimeStampSet(agreeUserData.created);
            // A self_flag of 0 shows the visit button and 1 hides it, so players cannot visit
            // their own room from the list; any other value leaves the button as it was.
            switch (agreeUserData.user_data.self_flag)
            {
                case 0:
	                visitButton.gameObject.SetActive(true);
                    break;
                case 1:
	                visitButton.gameObject.SetActive(false);
                    break;
            }
        }

        public void AvatarButtonOnClick()
        {
            Debug.Log("AvatarButtonOnCLick");
            Profile.ProfileAvatar profile = Profile.ProfileAvatar.Show( agreeUserData.user_id, 50 );
            // The profile is reparented under the control's uiRoot so it is drawn inside this
            // screen's UI hierarchy.
            profile.transform.parent = nSQCS.uiRoot.transform;
        }

        public void VisitButtonOnClick()
        {
            Debug.Log("VisitButtonOnCLick");
            // The user id goes into a static field before the scene change, because the Room scene
            // is loaded only afterwards, in the fade callback.
            Common.StaticManager.roomUserId = agreeUserData.user_id;
            Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.FadeIn(()=>{
            	Common.CLifeSceneManager.LoadScene("Room");
            	});
        }
    }
}
