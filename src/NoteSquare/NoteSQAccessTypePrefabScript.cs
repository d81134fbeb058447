/*
 * Handles one entry in the access type list: a click passes this entry's label text and accessType
 * value to the control script's SelectAccessType. Both nSQCS and accessType are non-serialized, so
 * whoever creates the entry must assign them first.
 */
using UnityEngine;
using Data;

namespace NoteSquare
{
    public class NoteSQAccessTypePrefabScript : MonoBehaviour
    {
        [System.NonSerialized]
        public NoteSQControlScript nSQCS;

        public UILabel accessTypeLabel;
        [System.NonSerialized]
        public uint accessType;

        public void AccessTypeOnCLick()
        {
            nSQCS.SelectAccessType(accessTypeLabel.text, accessType);
        }
    }
}
