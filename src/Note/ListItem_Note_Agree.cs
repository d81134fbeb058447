/*
 * A list row for one user who agreed with a note: it fills the name and time from the data, binds
 * the visit and avatar clicks to that user's id, and starts a download of the small avatar into
 * the inherited avatar button.
 */
using UnityEngine;

namespace Note
{
	public class ListItem_Note_Agree : ListItem_Note_Base
	{
		UIButton visitButton;

		public void Init(Data.AgreeUserData data)
		{
			InitAgree();

			nameLabel.text = data.user_data.name;
			dateLabel.text = TimeStamp.TimeStampSet(data.created);

			visitButton = GetScript<UIButton>("VisitButton");
			EventDelegate visitDelegate = new EventDelegate(this, "OnClickVisit");
			// The id goes in as the delegate's first parameter, so OnClickVisit receives it when
			// the button is clicked.
			visitDelegate.parameters[0].value = data.user_id;
			EventDelegate.Add(visitButton.onClick, visitDelegate);
			// The current user's own row gets no visit button.
			visitButton.gameObject.SetActive(data.user_data.self_flag == NoteDefine.FALSE);

			EventDelegate avatarDelegate = new EventDelegate(this, "OnClickAvatar");
			avatarDelegate.parameters[0].value = data.user_id;
			EventDelegate.Add(avatarButton.onClick, avatarDelegate);

			Note_RequestHelper.SharedInstance.StartCoroutine(Note_RequestHelper.SharedInstance.NoteSmallAvatarTextureDownLoad(SetAvatarSprite, data.user_data));
		}

		//訪問
		void OnClickVisit(uint id){
			Debug.Log("OnClickVisit");
			Common.LoadingManager.Instance.FadeIn (()=> {
				Common.StaticManager.roomUserId = id;
				Common.CLifeSceneManager.LoadScene("Room");
			});
		}
	}
}
