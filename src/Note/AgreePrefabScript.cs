/*
 * Shows one user who agreed with a note: WriteAgreeDetail fills the name and date labels and keeps
 * the data, which the avatar and visit clicks then read, so it must run first.
 */
using UnityEngine;
using Data;

namespace Note
{
	/// <summary>
	/// One user who agreed with a note, in NoteControlScript's agree list.
	/// </summary>
	public class AgreePrefabScript : MonoBehaviour
	{
		[System.NonSerialized]
		public NoteControlScript nCS;
		[System.NonSerialized]
		public AgreeUserData agreeUserData;

		public UIButton avatarButton;
		public UIButton visitButton;
		public UILabel nameLabel;
		public UILabel dateLabel;

		public void WriteAgreeDetail(AgreeUserData aD, NoteControlScript nC)
		{
			nCS = nC;
			agreeUserData = aD;
			nameLabel.text = agreeUserData.user_data.name;
			dateLabel.text = TimeStamp.TimeStampSet(agreeUserData.created);
			// The visit button shows only when self_flag is 0.
			visitButton.gameObject.SetActive(agreeUserData.user_data.self_flag == 0);
		}

		public void AvatarButtonOnClick()
		{
			Profile.ProfileAvatar.Show(agreeUserData.user_id, 50);
		}

		public void VisitButtonOnClick()
		{
			// Stored before the fade starts, so it is already set when the Room scene loads.
			Common.StaticManager.roomUserId = agreeUserData.user_id;
			Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.FadeIn(() => {
				Common.CLifeSceneManager.LoadScene("Room");
			});
		}
	}
}
