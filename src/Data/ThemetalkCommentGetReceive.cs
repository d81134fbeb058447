/*
 * Extends BaseReceive with one field, an array of CommentData named comment_list.
 */
using UnityEngine;

namespace Data
{
    public class ThemetalkCommentGetReceive : BaseReceive
    {
        public CommentData[] comment_list;
    }
}
