/*
 * Shows one friend row with a name and a shortened tweet, and forwards taps to the shared
 * TalkControlScript, which must be given through TalkFriendSet before either button is used.
 */
using UnityEngine;

namespace Talk
{
	public class TalkFriendScript : MonoBehaviour {

		public TalkControlScript tCS;
		public Data.UserData userData;
		public int receiptTag;

		public UI2DSprite avatarUISprite;
		public UILabel avatarNameLabel;
		public UILabel tweetLabel;

		public void TalkFriendSet(TalkControlScript talkControlScript){
			tCS = talkControlScript;
			avatarNameLabel.text = userData.name;
			tweetLabel.text = CutTweetString(userData.tweet);
		}

		public void TalkButtonOnClick(){
			tCS.TalkPanelOpenButtonOnClick(userData);
		}

		public string CutTweetString(string tweet){
			// Text longer than 11 characters keeps its first 10 plus an ellipsis, so 12 characters
			// become 11; 11 or fewer stay whole.
			if(tweet.Length > 11){
				tweet = tweet.Substring(0, 10) + "…";
			}
			return tweet;
		}

		public void OpenProfileOnClick(){
			if(!tCS.profileOpenFlag){
				tCS.profileOpenFlag = true;
				Profile.ProfileAvatar profileAvatar = Profile.ProfileAvatar.Show(userData.user_id, 50, -4f);
				profileAvatar.transform.parent = tCS.popupPanel.transform;
				profileAvatar.CloseComp += delegate {
					tCS.profileOpenFlag = false;
				};
			}
		}
	}
}
