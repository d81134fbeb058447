/*
 * Extends BaseSend with a category id, a title, a description, unsigned subscription type and flag
 * fields, and an invite_friends string; none has an initialiser, so unset numbers stay 0 and unset
 * strings stay null.
 */
using UnityEngine;

namespace Data
{
    public class ThemetalkAddExecuteSend : BaseSend
    {
        public uint category_id;
        public string themetalk_title;
        public string themetalk_description;
        public uint subscription_type;
        public uint marketplace_flag;
        public uint read_flag;
        public uint favorite_flag;
        public uint invite_flag;
        public uint note_flag;
        public string invite_friends;
    }
}
