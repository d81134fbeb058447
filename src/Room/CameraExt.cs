/*
 * Screen-space picking helpers for a Camera. Each method turns a screen position into a ray for 3D
 * physics queries, or into a world point for 2D overlap tests, and returns Unity's result
 * directly. No state is kept, so the methods can be called in any order.
 */
using UnityEngine;

namespace Room
{
    public static class CameraExt
    {
        public static bool Raycast( this Camera camera, Vector3 screenPoint, out RaycastHit raycastHit)
        {
            return Physics.Raycast(camera.ScreenPointToRay(screenPoint), out raycastHit );
        }
        
        public static RaycastHit[] RaycastAll(this Camera camera, Vector3 screenPoint)
        {
            return Physics.RaycastAll(camera.ScreenPointToRay(screenPoint));
        }

        /// <summary>
        /// Only the nearest hit along the ray is tested, and GetComponent looks only on that
        /// collider's own GameObject. A T behind it or on a parent gives false, and so does a ray
        /// that hits nothing.
        /// </summary>
        public static bool IsRaycastHitComponent<T>(this Camera camera, Vector3 screenPoint) where T: Component
        {
            bool result = false;

            RaycastHit raycastHit;
            if ( camera.Raycast( screenPoint, out raycastHit))
            {
                result = raycastHit.collider.GetComponent<T>() != null;
            }

            return result;
        }

        /// <summary>
        /// ScreenToWorldPoint uses screenPoint.z as the distance in front of the camera, and the 2D
        /// query then keeps only x and y.
        /// </summary>
        public static Collider2D OverlapPoint(this Camera camera, Vector3 screenPoint )
        {
            return Physics2D.OverlapPoint( camera.ScreenToWorldPoint(screenPoint));
        }
        public static Collider2D OverlapPoint(this Camera camera, Vector3 screenPoint, int layerMask)
        {
            return Physics2D.OverlapPoint(camera.ScreenToWorldPoint(screenPoint), layerMask);
        }
        public static Collider2D OverlapPoint(this Camera camera, Vector3 screenPoint, int layerMask, float minDepth)
        {
            return Physics2D.OverlapPoint(camera.ScreenToWorldPoint(screenPoint), layerMask, minDepth);
        }
        public static Collider2D OverlapPoint(this Camera camera, Vector3 screenPoint, int layerMask, float minDepth, float maxDepth )
        {
            return Physics2D.OverlapPoint(camera.ScreenToWorldPoint(screenPoint), layerMask, minDepth, maxDepth);
        }

        public static Collider2D[] OverlapPointAll(this Camera camera, Vector3 screenPoint )
        {
            return Physics2D.OverlapPointAll(camera.ScreenToWorldPoint(screenPoint));
        }
    }
}// end namespace
