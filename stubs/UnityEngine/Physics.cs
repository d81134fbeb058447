// Part of the engine stand-in: a plain replacement for Unity's runtime, without drawing.
// Colliders with real geometry in world space (position and scale; polygons also rotate), raycasts,
// point overlaps, and an orthographic Camera whose screen centre looks at the camera's position.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Tests rays against the world-space axis-aligned box of each live collider and 2D points
    /// against each shape in its local space, both filtered by layer mask over static collider
    /// lists; the camera maps screen to world by a fixed one-unit-per-pixel offset, so several
    /// physics and camera results differ from Unity as noted below.
    /// </summary>
    public abstract class Collider : Behaviour
    {
        public bool isTrigger { get; set; }
        /// <summary>
        /// Always null in this stub; Unity gives the Rigidbody the collider belongs to, if any.
        /// </summary>
        public Component attachedRigidbody { get { return null; } }
        internal bool Live { get { return !destroyed && enabledFlag && gameObjectRef.activeInHierarchy && !gameObjectRef.IsAsset; } }
        public abstract Bounds bounds { get; }
        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            float d;
            if (!Intersect(ray, out d) || d > maxDistance) return false;
            hit = new RaycastHit { collider = this, distance = d, point = ray.GetPoint(d) };
            return true;
        }
        // Ray against the world-space box (slab test).
        internal bool Intersect(Ray ray, out float distance)
        {
            // Every 3D collider, a sphere included, is hit as its axis-aligned world box and a box
            // ignores rotation, unlike Unity; a ray starting inside gives tmin below 0, so
            // distance 0 and a hit, while Unity does not report colliders containing the ray
            // origin.
            var b = bounds;
            Vector3 mn = b.min, mx = b.max, o = ray.origin, dir = ray.direction;
            double tmin = double.NegativeInfinity, tmax = double.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dir[i]) < 1e-9) { if (o[i] < mn[i] || o[i] > mx[i]) { distance = 0; return false; } continue; }
                double t1 = (mn[i] - o[i]) / dir[i], t2 = (mx[i] - o[i]) / dir[i];
                if (t1 > t2) { var t = t1; t1 = t2; t2 = t; }
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
            }
            distance = (float)Math.Max(tmin, 0);
            return tmax >= tmin && tmax >= 0;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                var t = transform; var s = t.lossyScale;
                var sz = Vector3.Scale(size, s);
                return new Bounds(t.TransformPoint(center), new Vector3(Math.Abs(sz.x), Math.Abs(sz.y), Math.Abs(sz.z)));
            }
        }
    }
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds
        {
            get { var s = transform.lossyScale; float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); return new Bounds(transform.TransformPoint(center), Vector3.one * 2f * r); }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        /// <summary>
        /// Always Vector3.back here; Unity gives the surface normal at the hit point.
        /// </summary>
        public Vector3 normal { get { return Vector3.back; } }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return null; } }
    }
    /// <summary>
    /// Empty here, unlike Unity's Rigidbody.
    /// </summary>
    public class Rigidbody : Component { }

    public class Physics
    {
        internal static readonly List<Collider> colliders = new List<Collider>();
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var all = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = all.Length > 0 ? all[0] : new RaycastHit();
            return all.Length > 0;
        }
        public static bool Raycast(Ray ray) { RaycastHit h; return Raycast(ray, out h); }
        public static bool Raycast(Ray ray, float maxDistance) { RaycastHit h; return Raycast(ray, out h, maxDistance); }
        public static bool Raycast(Ray ray, float maxDistance, int layerMask) { RaycastHit h; return Raycast(ray, out h, maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, maxDistance, layerMask); }

        // Nearest first.
        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return RaycastAll(ray, maxDistance, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in colliders.ToArray())
            {
                if (!c.Live || (layerMask & (1 << c.gameObjectRef.layer)) == 0) continue;
                RaycastHit h;
                if (c.Raycast(ray, out h, maxDistance)) hits.Add(h);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }
        /// <summary>
        /// Always null here; Unity gives the attached Rigidbody2D, if any.
        /// </summary>
        public Component attachedRigidbody { get { return null; } }
        internal bool Live { get { return !destroyed && enabledFlag && gameObjectRef.activeInHierarchy && !gameObjectRef.IsAsset; } }
        public bool OverlapPoint(Vector2 point) { return Contains(transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z))); }
        // point in the collider's local space
        internal abstract bool Contains(Vector2 local);
        internal abstract Rect LocalRect { get; }
        public Bounds bounds
        {
            get
            {
                var r = LocalRect; var t = transform;
                var b = new Bounds(t.TransformPoint(new Vector3(r.xMin, r.yMin)), Vector3.zero);
                b.Encapsulate(t.TransformPoint(new Vector3(r.xMax, r.yMax)));
                b.Encapsulate(t.TransformPoint(new Vector3(r.xMin, r.yMax)));
                b.Encapsulate(t.TransformPoint(new Vector3(r.xMax, r.yMin)));
                return b;
            }
        }
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Rect LocalRect { get { return new Rect(offset - size * 0.5f, size); } }
        internal override bool Contains(Vector2 p) { var r = LocalRect; return p.x >= r.xMin && p.x <= r.xMax && p.y >= r.yMin && p.y <= r.yMax; }
    }
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override Rect LocalRect { get { return new Rect(offset.x - radius, offset.y - radius, radius * 2, radius * 2); } }
        internal override bool Contains(Vector2 p) { return (p - offset).sqrMagnitude <= radius * radius; }
    }
    public class PolygonCollider2D : Collider2D
    {
        List<Vector2[]> paths = new List<Vector2[]> { new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) } };
        public int pathCount { get { return paths.Count; } set { while (paths.Count < value) paths.Add(new Vector2[0]); if (paths.Count > value) paths.RemoveRange(value, paths.Count - value); } }
        public Vector2[] points { get { return GetPath(0); } set { SetPath(0, value); } }
        public Vector2[] GetPath(int index) { return (Vector2[])paths[index].Clone(); }
        public void SetPath(int index, Vector2[] points)
        {
            if (index >= paths.Count) pathCount = index + 1;
            paths[index] = points == null ? new Vector2[0] : (Vector2[])points.Clone();
        }
        public int GetTotalPointCount() { int n = 0; foreach (var p in paths) n += p.Length; return n; }
        internal override Rect LocalRect
        {
            get
            {
                bool any = false; float x0 = 0, y0 = 0, x1 = 0, y1 = 0;
                foreach (var path in paths) foreach (var v in path)
                {
                    var p = v + offset;
                    if (!any) { x0 = x1 = p.x; y0 = y1 = p.y; any = true; }
                    x0 = Math.Min(x0, p.x); x1 = Math.Max(x1, p.x); y0 = Math.Min(y0, p.y); y1 = Math.Max(y1, p.y);
                }
                return Rect.MinMaxRect(x0, y0, x1, y1);
            }
        }
        // Even-odd rule over all paths.
        internal override bool Contains(Vector2 p)
        {
            bool inside = false;
            p -= offset;
            foreach (var path in paths)
                for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
                    if ((path[i].y > p.y) != (path[j].y > p.y) && p.x < (path[j].x - path[i].x) * (p.y - path[i].y) / (path[j].y - path[i].y) + path[i].x)
                        inside = !inside;
            return inside;
        }
    }

    public class Physics2D
    {
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        public static Collider2D OverlapPoint(Vector2 point) { return OverlapPoint(point, DefaultRaycastLayers, float.NegativeInfinity, float.PositiveInfinity); }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask) { return OverlapPoint(point, layerMask, float.NegativeInfinity, float.PositiveInfinity); }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask, float minDepth) { return OverlapPoint(point, layerMask, minDepth, float.PositiveInfinity); }
        // With several hits, the one with the lowest z, as in Unity.
        public static Collider2D OverlapPoint(Vector2 point, int layerMask, float minDepth, float maxDepth)
        {
            var all = OverlapPointAll(point, layerMask, minDepth, maxDepth);
            return all.Length > 0 ? all[0] : null;
        }
        public static Collider2D[] OverlapPointAll(Vector2 point) { return OverlapPointAll(point, DefaultRaycastLayers, float.NegativeInfinity, float.PositiveInfinity); }
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask) { return OverlapPointAll(point, layerMask, float.NegativeInfinity, float.PositiveInfinity); }
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask, float minDepth) { return OverlapPointAll(point, layerMask, minDepth, float.PositiveInfinity); }
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask, float minDepth, float maxDepth)
        {
            var r = new List<Collider2D>();
            foreach (var c in colliders.ToArray())
            {
                if (!c.Live || (layerMask & (1 << c.gameObjectRef.layer)) == 0) continue;
                float z = c.transform.position.z;
                if (z < minDepth || z > maxDepth) continue;
                if (c.OverlapPoint(point)) r.Add(c);
            }
            r.Sort((a, b) => a.transform.position.z.CompareTo(b.transform.position.z));
            return r.ToArray();
        }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    // Orthographic, one world unit per screen pixel: world = camera position + (screen - screen centre).
    public class Camera : Behaviour
    {
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        /// <summary>
        /// The setter is ignored; in Unity setting aspect overrides the ratio until ResetAspect.
        /// </summary>
        public float aspect { get { return (float)pixelWidth / pixelHeight; } set { } }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        /// <summary>
        /// Ignores rect and discards sets; Unity derives pixelRect from the viewport rect and lets
        /// it be set.
        /// </summary>
        public Rect pixelRect { get { return new Rect(0, 0, pixelWidth, pixelHeight); } set { } }
        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; }
        public int eventMask { get; set; } = -1;
        /// <summary>
        /// Draws nothing, unlike Unity's Camera.Render.
        /// </summary>
        public void Render() { }

        Vector3 Center { get { return new Vector3(pixelWidth / 2f, pixelHeight / 2f, 0f); } }
        /// <summary>
        /// Ignores orthographicSize and rotation: in Unity an orthographic camera of size 5 shows
        /// 10 world units of height, here the screen height in pixels; on an 800x600 screen the
        /// point (400, 300) maps to the camera position.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + p.x - Center.x, c.y + p.y - Center.y, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3(w.x - c.x + Center.x, w.y - c.y + Center.y, w.z - c.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z); }
        public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(ViewportToScreenPoint(p)); }
        public Vector3 WorldToViewportPoint(Vector3 w) { return ScreenToViewportPoint(WorldToScreenPoint(w)); }
        /// <summary>
        /// The ray always points along world +z from nearClipPlane ahead of the camera in z; Unity
        /// aims it along the camera's forward, which differs once the camera is rotated.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), Vector3.forward); }
        public Ray ViewportPointToRay(Vector3 p) { return ScreenPointToRay(ViewportToScreenPoint(p)); }

        static Camera[] Live()
        {
            var r = new List<Camera>();
            foreach (var go in Runtime.LiveObjects())
            {
                if (go.IsAsset || !go.activeInHierarchy) continue;
                foreach (var c in go.components) { var cam = c as Camera; if (cam != null && !cam.destroyed && cam.enabledFlag) r.Add(cam); }
            }
            return r.ToArray();
        }
        // The first enabled camera tagged MainCamera; placeholder scenes carry no tags, so else the first enabled one.
        public static Camera main
        {
            get
            {
                var all = Live();
                foreach (var c in all) if (c.gameObjectRef.tag == "MainCamera") return c;
                return all.Length > 0 ? all[0] : null;
            }
        }
        public static Camera current { get { return main; } }
        public static Camera[] allCameras { get { return Live(); } }
        public static int allCamerasCount { get { return Live().Length; } }
    }
}
