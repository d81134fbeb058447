/*
 * Holds two plain data types for the note square: a set of counters, and paging and sort settings
 * for requests. The request settings default to the first 50 entries sorted by created date,
 * descending, with an empty search.
 */
using UnityEngine;

namespace NoteSquare
{
    public class NoteSQCountClass
    {
        public int noteHeading;
        public int comment;
        public int agree;
        public int category;

        public void Reset()
        {
            // Only noteHeading is cleared; comment, agree and category keep their values.
            noteHeading = 0;
        }
    }

    public class NoteSQRequestCountClass
    {
        public uint from;
        public uint count;
        public string sortKey;
        public string sortDirection;
        public string search;

        public NoteSQRequestCountClass()
        {
            from = 0;
            count = 50;
            sortKey = "created";
            sortDirection = "desc";
            search = string.Empty;
        }
    }
}
