/*
 * Extends BaseSend with one field, a single unsigned combo_id.
 */
using UnityEngine;

namespace Data
{
    public class AvatarComboGetSend : BaseSend {
	    public uint combo_id;
    }
}
