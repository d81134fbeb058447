/*
 * Defines a BaseSend subclass with avatar_id and an update_list whose only field is the
 * avatar_introduction string.
 */
using UnityEngine;

namespace Data
{
    public class AvatarProfileUpdateExecuteSendIntroduction : BaseSend
    {
        public uint avatar_id;
        public UpdateListAvatarIntroduction update_list;
    }

    public class UpdateListAvatarIntroduction
    {
        public string avatar_introduction;
    }
}
