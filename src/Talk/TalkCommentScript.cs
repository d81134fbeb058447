/*
 * Draws one talk row from commentData. SwitchObject picks either the own or friend text balloon,
 * or a stamp placed on the right or left, and points commentLabel, dateTimeLabel and readCount at
 * the matching child objects. TalkCommentSet then fills those with the text or stamp name, the
 * time and the read marker. DateTimeSet instead turns the row into a date separator. Balloon and
 * stamp clicks store the comment in the TalkControlScript's savedPostData and open its option
 * panel.
 */
using TimeStamp = Note.TimeStamp;
using UnityEngine;

namespace Talk
{
    public class TalkCommentScript : MonoBehaviour
    {

        /// <summary>
        /// Assigned first in TalkCommentSet, because the stamp branch of SwitchObject and
        /// WidgetPositionSet read their positions from it.
        /// </summary>
        public TalkControlScript tCS;
        public Data.CommentData commentData;
        public int receiptTag;
        public UIWidget uiWidget;
        public GameObject myTalk;
        public GameObject friendTalk;
        public GameObject date;
        /// <summary>
        /// commentLabel, dateTimeLabel and readCount are reassigned by SwitchObject or DateTimeSet
        /// to one of the side-specific objects below.
        /// </summary>
        public UILabel commentLabel;
        public UILabel myCommentLabel;
        public UILabel friendCommentLabel;
        public UILabel dateTimeLabel;
        public UILabel myDateTimeLabel;
        public UILabel myStampDateTimeLabel;
        public UILabel friendDateTimeLabel;
        public UILabel friendStampDateTimeLabel;
        public UILabel dateLabel;
        public UIButton stampSprite;
        /// <summary>
        /// Day number derived from commentData.created.
        /// </summary>
        public int dateNum;
        public GameObject readCount;
        public GameObject myReadCount;
        public GameObject myStampReadCount;
        public GameObject friendReadCount;
        public GameObject friendStampReadCount;

        /// <summary>
        /// SwitchObject must run first, because it selects which label objects the following text
        /// and time assignments reach.
        /// </summary>
        public void TalkCommentSet(TalkControlScript talkControlScript, bool readCountFlag)
        {
            tCS = talkControlScript;
            SwitchObject(commentData.user_id);
            if (commentData.stamp_flag == 0)
            {
                commentLabel.text = commentData.comment;
                WidgetPositionSet();
            }
            else
            {
                // A nonzero stamp_flag marks a stamp; its comment holds the stamp id, which
                // StampSet turns into a sprite name.
                stampSprite.normalSprite = StampSet(commentData.comment);
            }

            dateTimeLabel.text = TimeStamp.TimeStampHHMMSet(commentData.created);
            dateNum = TimeStamp.TimeStampDateNumSetUint(commentData.created);

            // The read marker can show only on the current user's own comments, and only when
            // readCountFlag is true.
            if (commentData.user_id == Common.StaticManager.userID)
            {
                if (readCountFlag)
                {
                    readCount.SetActive(true);
                }
                else
                {
                    readCount.SetActive(false);
                }
            }
            else
            {
                readCount.SetActive(false);
            }
        }

        public void DateTimeSet()
        {
            myTalk.SetActive(false);
            friendTalk.SetActive(false);
            date.SetActive(true);

            // Points dateTimeLabel at the separator label, so the date text and the anchor below
            // use it.
            dateTimeLabel = dateLabel;

            dateTimeLabel.text = TimeStamp.TimeStampMMDDSet(commentData.created);

            // Anchors the row's top to the top edge of the label plus 37; the same offset is used
            // for balloons and stamps.
            uiWidget.topAnchor.Set(dateTimeLabel.transform, 1, 37);

        }

        public void SwitchObject(uint userID)
        {
            // A stamp_flag of 0 means a text comment, so the stamp is hidden and one balloon is
            // shown by owner.
            if (commentData.stamp_flag == 0)
            {
                stampSprite.gameObject.SetActive(false);
                if (userID == Common.StaticManager.userID)
                {
                    myTalk.SetActive(true);
                    friendTalk.SetActive(false);
                    date.SetActive(false);
                    commentLabel = myCommentLabel;

                    dateTimeLabel = myDateTimeLabel;

                    readCount = myReadCount;
                }
                else
                {
                    myTalk.SetActive(false);
                    friendTalk.SetActive(true);
                    date.SetActive(false);
                    commentLabel = friendCommentLabel;

                    dateTimeLabel = friendDateTimeLabel;

                    readCount = friendReadCount;
                }
                // Anchoring to the chosen label lets the row height follow the balloon text;
                // ResetAndUpdateAnchors applies it at once.
                uiWidget.topAnchor.Set(commentLabel.transform, 1, 37);
                uiWidget.ResetAndUpdateAnchors();
            }
            else
            {
                myTalk.SetActive(false);
                friendTalk.SetActive(false);
                date.SetActive(false);
                stampSprite.gameObject.SetActive(true);

                if (userID == Common.StaticManager.userID)
                {
                    stampSprite.transform.localPosition = tCS.stampRight;

                    readCount = myStampReadCount;


                    dateTimeLabel = myStampDateTimeLabel;
                    dateTimeLabel.gameObject.SetActive(true);
                    // Hides the other side's stamp time label, so only one time label is shown
                    // with the stamp.
                    friendStampDateTimeLabel.gameObject.SetActive(false);
                }
                else
                {
                    stampSprite.transform.localPosition = tCS.stampLeft;

                    readCount = friendStampReadCount;


                    dateTimeLabel = friendStampDateTimeLabel;
                    dateTimeLabel.gameObject.SetActive(true);
                    myStampDateTimeLabel.gameObject.SetActive(false);
                }
                uiWidget.topAnchor.Set(stampSprite.transform, 1, 37);

                uiWidget.ResetAndUpdateAnchors();
            }
        }

        /// <summary>
        /// Short text is centred on the owner's side, and wider text is pinned to the outer edge so
        /// it grows inward. For example, width 80 on an own comment gives Pivot.Bottom at
        /// rightCenter, and width 200 gives BottomRight at rightRight.
        /// </summary>
        public void WidgetPositionSet()
        {
            if (commentLabel.width < 125)
            {
                commentLabel.pivot = UIWidget.Pivot.Bottom;
                if (commentData.user_id == Common.StaticManager.userID)
                {

                    commentLabel.transform.localPosition = tCS.rightCenter;

                }
                else
                {
                    commentLabel.transform.localPosition = tCS.leftCenter;

                }
            }
            else if (commentData.user_id == Common.StaticManager.userID)
            {

                commentLabel.pivot = UIWidget.Pivot.BottomRight;
                commentLabel.transform.localPosition = tCS.rightRight;
            }
            else
            {
                commentLabel.pivot = UIWidget.Pivot.BottomLeft;
                commentLabel.transform.localPosition = tCS.leftLeft;
            }
        }

        /// <summary>
        /// Saves this comment as the target of the option panel before opening it, and marks the
        /// menu as open.
        /// </summary>
        public void MyTalkBaloonOnClick()
        {
            tCS.menuOpenFlag = true;
            tCS.savedPostData.commentData = commentData;
            tCS.myTalkOptionPanel.SetActive(true);
        }

        public void FriendTalkBaloonOnClick()
        {
            tCS.menuOpenFlag = true;

            tCS.savedPostData.commentData = commentData;
            tCS.friendTalkOptionPanel.SetActive(true);
        }

        /// <summary>
        /// Only the current user's stamps open the panel; a friend's stamp still sets the flag and
        /// the saved comment.
        /// </summary>
        public void MyStampOnClick()
        {
            tCS.menuOpenFlag = true;

            tCS.savedPostData.commentData = commentData;
            if (commentData.user_id == Common.StaticManager.userID)
            {
                tCS.myStampOptionPanel.SetActive(true);
            }
            else
            {
            }
        }

        /// <summary>
        /// Expects an id containing '-': the prefix before it picks the sprite set and the part
        /// after it is appended. For example, "000001-12" gives "stmp_000001_12" and "abc-3" gives
        /// "stmp_zen_3".
        /// </summary>
        public string StampSet(string id)
        {
            string userPrefix;
            string[] stampState = id.Split('-');
            switch (stampState[0])
            {
                case "000001": userPrefix = "stmp_000001_"; break;
                default: userPrefix = "stmp_zen_"; break;
            }
            userPrefix += stampState[1];

            return userPrefix;
        }

    }
}
