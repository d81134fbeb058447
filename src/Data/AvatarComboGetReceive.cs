/*
 * Extends BaseReceive with one field, a single ComboData value named combo_data.
 */
using UnityEngine;

namespace Data
{
    public class AvatarComboGetReceive : BaseReceive {
	    public ComboData combo_data;
    }
}
