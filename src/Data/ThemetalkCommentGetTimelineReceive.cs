/*
 * Extends BaseReceive with one field, an array of TimelineData named timeline_list.
 */
using UnityEngine;

namespace Data
{
    public class ThemetalkCommentGetTimelineReceive : BaseReceive
    {
        public TimelineData[] timeline_list;
    }
}
