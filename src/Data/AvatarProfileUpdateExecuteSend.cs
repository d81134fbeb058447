/*
 * Extends BaseSend with an unsigned avatar_id and an UpdateList value named update_list.
 */
using UnityEngine;

namespace Data
{
    public class AvatarProfileUpdateExecuteSend : BaseSend {
	    public uint avatar_id;
	    public UpdateList update_list;
    }
}
