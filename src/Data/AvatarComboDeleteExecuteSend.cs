/*
 * Extends BaseSend with one field, an array of unsigned combo ids.
 */
using UnityEngine;

namespace Data
{
    public class AvatarComboDeleteExecuteSend : BaseSend {
	    public uint[] combo_id_list;
    }
}
