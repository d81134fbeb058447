/*
 * Extends BaseSend with an unsigned themetalk id and a comment text string.
 */
using UnityEngine;

namespace Data
{
    public class ThemetalkCommentAddExecuteSend : BaseSend
    {
        public uint themetalk_id;
        public string themetalk_comment;
    }
}
