/*
 * Defines a BaseSend subclass with avatar_id and an update_list whose only field is the
 * avatar_tweet string.
 */
using UnityEngine;

namespace Data
{
    public class AvatarProfileUpdateExecuteSendTweet : BaseSend
    {
        public uint avatar_id;
        public UpdateListAvatarTweet update_list;
    }

    public class UpdateListAvatarTweet
    {
        public string avatar_tweet;
    }
}
