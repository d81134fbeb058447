/*
 * Extends BaseSend with one field, a single unsigned count, and nothing else.
 */
using UnityEngine;

namespace Data
{
    public class ThemetalkGetLatestCommentedListSend : BaseSend
    {
        public uint count;
    }
}
