/*
 * Shows one event quest reward row, with its clear score and a claim button whose state comes from
 * participation, achievement and receipt flags. A click passes the row to EventDig to claim the
 * reward, and BtnDisable then marks the row as received.
 */
using UnityEngine;

namespace EventDig
{
    public class RewardItem : MonoBehaviour
    {
        public EventDig eventDig;
        public Data.EventQuestData data;

        public UILabel labelScore;
        public UILabel labelBtn;
        public Common.CommonButton btn;

        void Start()
        {
        }

        /// <summary>
        /// アイテムに情報を入れる
        /// </summary>
        public void initItem(Data.EventQuestData d, uint participationFlag) {
            data = d;
            // N0 adds group separators and drops decimals, so 12000 shows as 12,000 under the
            // current culture.
            labelScore.text = data.clear_score.ToString("N0");
            // Only a flag of exactly 1 counts as participating. Any other value shows the
            // not-participated label.
            if (1 == participationFlag)
            {
                if (0 == data.achieve_flag)
                {
                    // The reward is not achieved yet, so the button is disabled and its label is
                    // left unchanged.
                    btn.isEnabled = false;
                }
                else
                {
                    if (0 == data.receive_flag)
                    {
                        btn.isEnabled = true;
                    }
                    else
                    {
                        labelBtn.text = "受取済み";
                        btn.isEnabled = false;
                    }
                }
            }
            else {
                labelBtn.text = "イベント\n未参加";
                btn.isEnabled = false;
            }
        }

        /// <summary>
        /// Applies the same received state that initItem shows when receive_flag is set.
        /// </summary>
        public void BtnDisable() {
            labelBtn.text = "受取済み";
            btn.isEnabled = false;
        }

        public void OnClickEvent()
        {
            eventDig.EventQuestRewardReceiveExecute(this);
        }
    }
}
