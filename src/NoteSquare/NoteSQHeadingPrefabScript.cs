/*
 * One note heading in a list or a top strip: the writer's avatar, name, date and the start of the
 * note. A click opens the note's detail; from the top it records the top as the panel to go back
 * to (from a list, preStatus keeps the list's own origin, which the back buttons read).
 */
using UnityEngine;
using Data;

namespace NoteSquare
{
    public class NoteSQHeadingPrefabScript : MonoBehaviour
    {
        [System.NonSerialized]
        public NoteSQControlScript nSQCS;
        [System.NonSerialized]
        public NoteData noteData;

        public UIButton AvatarButton;
        public UILabel nameLabel;
        public UILabel dateLabel;
        public UILabel noteLabel;
        public UILabel countLabel;

        public void WriteNoteHeadingData(NoteData nD, NoteSQControlScript nC)
        {
            noteData = nD;
            nSQCS = nC;
            nameLabel.text = noteData.user_data.name;
            dateLabel.text = Note.TimeStamp.TimeStampSet(noteData.created);
            noteLabel.text = noteData.note_description;
            countLabel.text = "共感(" + noteData.agree_count + ")  コメント(" + noteData.comment_count + ")";
        }

        public void HeadingOnClick()
        {
            if (nSQCS.nowStatus == NoteSQStatus.Top)
            {
                nSQCS.preStatus = NoteSQStatus.Top;
            }
            nSQCS.RequestNoteDetail(noteData.note_type, noteData.note_id);
        }
    }
}
