/*
 * Extends BaseSend with two unsigned fields, themetalk_id and comment_id, and nothing else.
 */
using UnityEngine;

namespace Data
{
    public class ThemetalkCommentGetSend : BaseSend
    {
        public uint themetalk_id;
        public uint comment_id;
    }
}
