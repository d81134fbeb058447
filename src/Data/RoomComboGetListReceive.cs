/*
 * Extends BaseReceive with a ComboData array, an unsigned total combo count, and from and count.
 */
using UnityEngine;

namespace Data
{
    public class RoomComboGetListReceive : BaseReceive
    {
        public ComboData[] combo_list;
        public uint total_combo_count;
        public uint from;
        public uint count;
    }
}
