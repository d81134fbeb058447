/*
 * Drives one event banner on the note square, either daily or weekly. A Write method must run
 * first, because it stores the event data and the control script that the click handlers use. It
 * also shows or hides the not-achieved icon. A click opens the control script's input panel for a
 * new entry. The panel gets the event's category, an input seeded with the event name in brackets,
 * and the access type last saved in PlayerPrefs. The control's status then switches to Input.
 */
using UnityEngine;
using Data;

namespace NoteSquare
{
    public class NoteEventBannerScript : MonoBehaviour
    {
        [System.NonSerialized]
        public NoteSQControlScript nSQCS;
        [System.NonSerialized]
        public NoteDailyEventData noteDailyEventData;
        [System.NonSerialized]
        public NoteEventData noteEventData;

        public UIButton bannerButton;
        public GameObject notAchievedIcon;
        public UILabel dailyLabel;

        public void WriteDailyEvent(NoteDailyEventData nD, NoteSQControlScript nC)
        {
            noteDailyEventData = nD;
            nSQCS = nC;
            dailyLabel.text = noteDailyEventData.name;
            Debug.Log("AchievedFlag:" + noteDailyEventData.achieve_flag);
            // An achieve_flag of 0 shows the not-achieved icon and 1 hides it; any other value
            // leaves the icon as it was.
            switch (noteDailyEventData.achieve_flag)
            {
                case 0:
                    notAchievedIcon.SetActive(true);
                    break;
                case 1:
                    notAchievedIcon.SetActive(false);
                    break;
            }
        }

        public void WriteWeeklyEvent(NoteEventData nD, NoteSQControlScript nC)
        {
            noteEventData = nD;
            nSQCS = nC;
            Debug.Log("AchievedFlag:" + noteEventData.achieve_flag);
            // The weekly banner does not write dailyLabel, so its label text stays as the prefab
            // set it.
            switch (noteEventData.achieve_flag)
            {
                case 0:
                    notAchievedIcon.SetActive(true);
                    break;
                case 1:
                    notAchievedIcon.SetActive(false);
                    break;
            }
        }

        public void DailyBannerOnClick()
        {
            nSQCS.noteInputFrame.gameObject.SetActive(true);
            nSQCS.repliedComment.gameObject.SetActive(false);
            nSQCS.replyInputFrame.gameObject.SetActive(false);
            nSQCS.inputPanel.SetActive(true);
            nSQCS.inputCategoryLabel.text = "毎日の投稿イベント";
            // Daily entries always get category 24, while weekly entries take the category_id that
            // comes with the event.
            nSQCS.savedInputNoteData.category_id = 24;
            nSQCS.SetInputDefaultText(nSQCS.noteInput, 24);
            // This is assigned after SetInputDefaultText, so it replaces the input's value; an
            // event named X gives "【X】\n", which puts the cursor on the second line.
            nSQCS.noteInput.value = "【" + noteDailyEventData.name + "】\n";
            // Reads the last chosen access type from PlayerPrefs and falls back to 1 when none has
            // been saved yet.
            nSQCS.savedInputNoteData.access_type = (uint)(PlayerPrefs.GetInt("NoteAccessTypePPInt", 1));
            nSQCS.inputAccessTypeLabel.text = nSQCS.SetAccessTypeText(nSQCS.savedInputNoteData.access_type);
            // The current status is kept in preStatus before the switch to Input, so the control
            // script can tell what to return to.
            nSQCS.preStatus = nSQCS.nowStatus;
            nSQCS.nowStatus = NoteSQStatus.Input;
            
        }
        public void WeeklyBannerOnClick()
        {
            nSQCS.noteInputFrame.gameObject.SetActive(true);
            nSQCS.repliedComment.gameObject.SetActive(false);
            nSQCS.replyInputFrame.gameObject.SetActive(false);
            nSQCS.inputPanel.SetActive(true);
            // Unlike the daily banner, the category text here comes from SetCategoryText with the
            // event's own category.
            nSQCS.savedInputNoteData.category_id = noteEventData.category_id;
            nSQCS.inputCategoryLabel.text = nSQCS.SetCategoryText(noteEventData.category_id);
            nSQCS.SetInputDefaultText(nSQCS.noteInput, noteEventData.category_id);
            nSQCS.noteInput.value = "【" + noteEventData.name + "】\n";
            nSQCS.savedInputNoteData.access_type = (uint)(PlayerPrefs.GetInt("NoteAccessTypePPInt", 1));
            nSQCS.inputAccessTypeLabel.text = nSQCS.SetAccessTypeText(nSQCS.savedInputNoteData.access_type);
            nSQCS.preStatus = nSQCS.nowStatus;
            nSQCS.nowStatus = NoteSQStatus.Input;
        }
    }
}
