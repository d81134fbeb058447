/*
 * Extends BaseReceive with one field, a single ThemetalkData value named themetalk_data.
 */
using UnityEngine;

namespace Data
{
    public class ThemetalkGetReceive : BaseReceive
    {
        public ThemetalkData themetalk_data;
    }
}
