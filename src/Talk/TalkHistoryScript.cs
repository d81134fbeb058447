/*
 * Shows one past conversation row and, in edit mode, lets it be checked for a batch edit.
 * TalkHistorySet or TalkEditSet must run first to bind the TalkControlScript and fill the labels
 * from talkData; checks are tallied in the controller's editCount and pooledTalkEditData, keyed by
 * user id as a string.
 */
using TimeStamp = Note.TimeStamp;
using UnityEngine;

namespace Talk
{
	public class TalkHistoryScript : MonoBehaviour {
		
		public TalkControlScript tCS;
		public Data.TalkData talkData;
		public GameObject batch;
		public int receiptTag;
		public int listNumber;
		public bool editFlag = false;
		
		public UI2DSprite avatarUISprite;
		public UILabel avatarNameLabel;
		public UILabel latestCommentLabel;
		public UILabel dateLabel;
		public UILabel commentCount;
		// 編集モード用
		public UIButton editButton;

		public void TalkHistorySet(TalkControlScript talkControlScript){
			tCS = talkControlScript;
			avatarNameLabel.text = talkData.user_data.name;
			
			// A nonzero stamp flag replaces the text with a notice that says whether this user or
			// the partner sent the stamp.
			if (talkData.latest_comment_stamp_flag == 0) {
				
				latestCommentLabel.text = talkData.latest_comment;
				
			} else {
				
				if(talkData.latest_comment_user_id == Common.StaticManager.userID){
					
					latestCommentLabel.text = "スタンプを送信しました。";
					
				} else {
					
					latestCommentLabel.text = "相手がスタンプを送信しました。";
					
				}
				
			}


			// A zero timestamp means there is no comment yet, so the date label is hidden.
			if(talkData.latest_comment_created == 0){
				dateLabel.gameObject.SetActive(false);
			}else{
				dateLabel.gameObject.SetActive(true);
				dateLabel.text = TimeStamp.TimeStampMMDDHHMMSet(talkData.latest_comment_created);
			}
			commentCount.text = CommentCountSet(talkData.new_count);
		}

		public void TalkEditSet(TalkControlScript talkControlScript){
			tCS = talkControlScript;
			avatarNameLabel.text = talkData.user_data.name;

			if (talkData.latest_comment_stamp_flag == 0) {

				latestCommentLabel.text = talkData.latest_comment;
				
			} else {

				if(talkData.latest_comment_user_id == Common.StaticManager.userID){

					latestCommentLabel.text = "スタンプを送信しました。";

				} else {

					latestCommentLabel.text = "相手がスタンプを送信しました。";

				}

			}

			// Entering edit mode always starts unchecked, matching the unchecked sprite set next.
			editFlag = false;
			editButton.normalSprite = "img_check02";
			if(talkData.latest_comment_created == 0){
				dateLabel.gameObject.SetActive(false);
			}else{
				dateLabel.gameObject.SetActive(true);
				dateLabel.text = TimeStamp.TimeStampMMDDHHMMSet(talkData.latest_comment_created);
			}

		}
		
		public void TalkButtonOnClick(){
			// Only on tab 0 does opening clear the unread badge and let the controller keep this
			// row's latest-comment label.
			if(tCS.selectedTabFlag == 0){
				batch.SetActive(false);
				tCS.selectedLatestLabel = latestCommentLabel;
			}
			tCS.TalkPanelOpenButtonOnClick(talkData.user_data);
		}
		
		public string CommentCountSet(uint commentCount){

			string str = null;

			// The badge caps at 99+: 150 shows "99+", 5 shows "5", and 0 hides the badge and
			// returns null.
			if(commentCount > 99){
				batch.SetActive (true);
				str = "99+";
			}else if(commentCount == 0){
				batch.SetActive (false);
			}else{
				batch.SetActive (true);
				str = commentCount.ToString();
			}

			return str;
		}

		public void TalkEditSwitchTgr(){
			
			if(!editFlag){
				editButton.normalSprite = "img_check01";
				tCS.editCount++;

				// Checking records the latest comment id under this user, overwriting any earlier
				// entry.
				if(tCS.pooledTalkEditData.ContainsKey(talkData.user_id.ToString())){
					tCS.pooledTalkEditData[talkData.user_id.ToString()] = talkData.latest_comment_id;
				}else{
					tCS.pooledTalkEditData.Add(talkData.user_id.ToString(), talkData.latest_comment_id);
				}

				editFlag = true;
			}else{
				editButton.normalSprite = "img_check02";
				tCS.editCount--;
				// Unchecking drops the entry and lowers the count, keeping the two in step.
				tCS.pooledTalkEditData.Remove(talkData.user_id.ToString());
				editFlag = false;
			}

			tCS.EditButtonLabelSet();
		}

		public void OpenProfileOnClick(){
			if(!tCS.profileOpenFlag){
				tCS.profileOpenFlag = true;
				Profile.ProfileAvatar profileAvatar = Profile.ProfileAvatar.Show(talkData.user_id, 50, -4f);
				profileAvatar.transform.parent = tCS.popupPanel.transform;
				profileAvatar.CloseComp += delegate {
					tCS.profileOpenFlag = false;
				};
			}
		}
	}
}
