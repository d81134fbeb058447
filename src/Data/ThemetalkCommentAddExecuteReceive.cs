/*
 * Extends BaseReceive with one field, a single CommentData value named comment_data.
 */
using UnityEngine;

namespace Data
{
    public class ThemetalkCommentAddExecuteReceive : BaseReceive
    {
        public CommentData comment_data;
    }
}
