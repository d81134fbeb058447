/*
 * One strip of new notes on the square's top. Its headings are made from the control's heading
 * prefab as a strip needs more; the ones beyond the list are hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;

namespace NoteSquare
{
    public class NoteSQTopListScript : MonoBehaviour
    {
        public List<NoteSQHeadingPrefabScript> noteHeadingList = new List<NoteSQHeadingPrefabScript>();
        public UIGrid listGrid;

        public void SetTopList(NoteData[] list, NoteSQControlScript nC)
        {
            while (noteHeadingList.Count < list.Length)
            {
                GameObject obj = Instantiate(nC.noteHeadingPrefab, listGrid.transform) as GameObject;
                obj.name = "NoteHeading[" + noteHeadingList.Count + "]";
                noteHeadingList.Add(obj.GetComponent<NoteSQHeadingPrefabScript>());
            }
            for (int i = 0; i < noteHeadingList.Count; i++)
            {
                noteHeadingList[i].gameObject.SetActive(i < list.Length);
                if (i < list.Length)
                {
                    noteHeadingList[i].WriteNoteHeadingData(list[i], nC);
                }
            }
            listGrid.Reposition();
        }
    }
}
