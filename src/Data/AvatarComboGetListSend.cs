/*
 * Extends BaseSend with two unsigned fields, from and count, and nothing else.
 */
using UnityEngine;

namespace Data
{
    public class AvatarComboGetListSend : BaseSend {
	    public uint from;
	    public uint count;
    }
}
