/*
 * Subclass of BaseReceive that declares no fields of its own.
 */
using UnityEngine;

namespace Data
{
    public class RoomComboImageUploadExecuteReceive : BaseReceive
    {
    }
}
