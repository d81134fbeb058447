/*
 * Places a wall segment on the room grid and gives its collider the left or right wall shape to
 * match.
 */
using Common;
using UnityEngine;

namespace Room
{
    [RequireComponent(typeof(PolygonCollider2D))]
    public class WallCollider : MonoBehaviour
    {
        public int GridX { get; private set; }
        public int GridY { get; private set; }

        public int Direction { get; private set; }

        void Start()
        {
            var collider = GetComponent<PolygonCollider2D>();
            // Direction is read in Start, so SetGrid must be called before Start runs. Values
            // other than 0 or 1 leave the path unchanged.
            switch (Direction)
            {
                case 0:
                    collider.SetPath_RoomWallRight(180f, 72f);
                    break;

                case 1:
                    collider.SetPath_RoomWallLeft(180f, 72f);
                    break;
            }
        }

        public void SetGrid(int x, int y, int direction)
        {
            GridX = x;
            GridY = y;
            Direction = direction;

            int px = x * 180 / 2;
            // For example, x = 2 and y = 1 give px = 180 and py = 0, and a positive direction
            // mirrors px to −180.
            int py = (-x + y * 2) * 72 / 2;

            if (0 < direction)
            {
                px *= -1;
            }

            transform.SetLocalPositionXY(px, py);
        }
    }
}
