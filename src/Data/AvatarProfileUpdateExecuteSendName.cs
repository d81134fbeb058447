/*
 * Defines a BaseSend subclass with avatar_id and an update_list whose only field is the
 * avatar_name string.
 */
using UnityEngine;

namespace Data
{
    public class AvatarProfileUpdateExecuteSendName : BaseSend {
	    public uint avatar_id;
	    public UpdateListAvatarName update_list;
    }

    public class UpdateListAvatarName {
	    public string avatar_name;
    }
}
