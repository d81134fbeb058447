/*
 * Defines the touch-target categories, the per-avatar init parameters and the per-finger touch
 * state that the room scene's input and loading code share.
 */
using UnityEngine;

namespace Room
{
    public partial class SceneRoom
    {
        private enum TouchTarget
        {
            None, // UIButtonへのイベントトリガー中で操作停止
            Unknown, // 不明なColliderで操作停止
            UI,
            RoomAvatar,
            RoomInterior,
            RoomFloor,
        }

        private class InitSmileAvatarParam
        {
            public int UserId;
            public int AvatarId;
            public int X;
            public int Y;
            public int Direction;
        }


        private class FingerStatus
        {
            public int fingerId;
            public TouchTarget TouchTarget;

            /// <summary>
            /// Set when the touch begins; later moves are compared against it to decide the slide
            /// flag.
            /// </summary>
            public Vector3 BeganPosition;

            public bool IsSlide { get; set; }
        }
    }
}
