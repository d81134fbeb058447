/*
 * Sets path 0 of a PolygonCollider2D to isometric room shapes: a floor diamond and left and right
 * wall panels, all sized from one width and height.
 */
using UnityEngine;

namespace Room
{
    public static class PolygonCollider2DExt
    {
        public static void SetPath_RoomFloor( this PolygonCollider2D value, float width, float height)
        {
            // A diamond centred on the origin, w wide and h tall.
            value.SetPath(0, new[]
            {
                new Vector2(0, height/2),
                new Vector2(width/2, 0),
                new Vector2(0, -height/2),
                new Vector2(-width/2, 0)
            });            
        }

        /// <summary>
        /// The left panel has a vertical edge at x = 0 from +h/2 to −h/2 and an edge of the same
        /// length at x = −w/2 from 0 down to −h. The right panel mirrors it.
        /// </summary>
        public static void SetPath_RoomWallLeft(this PolygonCollider2D value, float width, float height)
        {
            value.SetPath(0, new[]
            {
                new Vector2(0, height/2),                
                new Vector2(0, -height/2),
                new Vector2(-width/2, -height),
                new Vector2(-width/2, 0),
            });                       
        }

        public static void SetPath_RoomWallRight(this PolygonCollider2D value, float width, float height)
        {
            value.SetPath(0, new[]
            {
                new Vector2(0, height/2),
                new Vector2(width/2, 0),
                new Vector2(width/2, -height),                
                new Vector2(0, -height/2),
            });
        }

    }// end class
}// end namespace
