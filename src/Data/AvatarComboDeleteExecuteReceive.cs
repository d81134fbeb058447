/*
 * Subclass of BaseReceive that adds no fields of its own; everything it holds comes from the base.
 */
using UnityEngine;

namespace Data
{
    public class AvatarComboDeleteExecuteReceive : BaseReceive {
    }
}
