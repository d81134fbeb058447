/*
 * Extends BaseSend with an array of item id strings, a ColorData and a PositionData.
 */
using UnityEngine;

namespace Data
{
    public class AvatarComboSaveExecuteSend : BaseSend {
	    public string[] item_id_list;
	    public ColorData color_data;
	    public PositionData position_data;
    }
}
