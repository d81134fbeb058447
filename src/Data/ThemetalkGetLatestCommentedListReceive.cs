/*
 * Extends BaseReceive with one field, an array of ThemetalkData named themetalk_list.
 */
using UnityEngine;

namespace Data
{
    public class ThemetalkGetLatestCommentedListReceive : BaseReceive
    {
        public ThemetalkData[] themetalk_list;
    }
}
