// Part of the NGUI replacement (a stand-in for NGUI: no drawing). NGUITools (children,
// activation, depth, lookups), NGUIMath (pivots, bounds, springs) and NGUIText (markup).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class NGUITools
{
    /// <summary>
    /// The volume lives only in this static field, unlike NGUI, which loads and saves it through
    /// PlayerPrefs.
    /// </summary>
    static float mGlobalVolume = 1f;

    public static float soundVolume { get { return mGlobalVolume; } set { mGlobalVolume = value; } }
    /// <summary>
    /// This stub always gives false, unlike NGUI, which gives true on most platforms.
    /// </summary>
    public static bool fileAccess { get { return false; } }

    // An existing component of type T, without making one (placeholders make components when
    // asked with GetComponent).
    internal static T Peek<T>(GameObject go) where T : class
    {
        if (go == null) return null;
        var all = go.GetComponents<Component>();
        foreach (var c in all)
        {
            var t = c as T;
            if (t != null && c != null) return t;
        }
        return null;
    }

    /// <summary>
    /// These overloads play nothing in this stub, while NGUI plays the clip through an AudioSource
    /// at the given volume and pitch.
    /// </summary>
    public static void PlaySound(AudioClip clip) { }
    public static void PlaySound(AudioClip clip, float volume) { }
    public static void PlaySound(AudioClip clip, float volume, float pitch) { }

    public static string GetTypeName<T>() { return GetTypeName(typeof(T)); }

    public static string GetTypeName(Type type)
    {
        string s = type.ToString();
        if (s.StartsWith("UI")) s = s.Substring(2);
        else if (s.StartsWith("UnityEngine.")) s = s.Substring(12);
        return s;
    }

    /// <summary>
    /// This stub checks only the cameras FindObjectsOfType returns and does not skip disabled ones.
    /// When none of them sees the layer, it returns the first camera found. NGUI looks at the
    /// UICamera list and the main camera first, and returns null when no camera sees the layer.
    /// </summary>
    public static Camera FindCameraForLayer(int layer)
    {
        int layerMask = 1 << layer;
        Camera fallback = null;
        foreach (var cam in UnityEngine.Object.FindObjectsOfType<Camera>())
        {
            if (cam == null) continue;
            if ((cam.cullingMask & layerMask) != 0) return cam;
            if (fallback == null) fallback = cam;
        }
        return fallback;
    }

    public static void UpdateWidgetCollider(GameObject go)
    {
        var w = Peek<UIWidget>(go);
        if (w != null) w.ResizeCollider();
    }

    /// <summary>
    /// The stub ignores considerInactive, unlike NGUI, which uses it when it measures the widget
    /// bounds for the collider.
    /// </summary>
    public static void UpdateWidgetCollider(GameObject go, bool considerInactive) { UpdateWidgetCollider(go); }

    public static void AddWidgetCollider(GameObject go) { AddWidgetCollider(go, false); }

    /// <summary>
    /// The stub ignores considerInactive and leaves sizing to the widget's ResizeCollider. NGUI
    /// passes considerInactive on when it sizes the new collider.
    /// </summary>
    public static void AddWidgetCollider(GameObject go, bool considerInactive)
    {
        if (go == null) return;
        var box = Peek<BoxCollider>(go);
        if (box == null && Peek<Collider2D>(go) == null) go.AddComponent<BoxCollider>();
        UpdateWidgetCollider(go);
    }

    public static GameObject AddChild(GameObject parent) { return AddChild(parent, true); }

    public static GameObject AddChild(GameObject parent, bool undo)
    {
        var go = new GameObject();
        if (parent != null) PlaceUnder(go, parent);
        return go;
    }

    // Instantiates the prefab under parent, reset to the parent's origin and on its layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        if (prefab == null) return null;
        var go = UnityEngine.Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null) PlaceUnder(go, parent);
        return go;
    }

    // A new child sits at its parent's origin, unrotated, unscaled and on the parent's layer.
    static void PlaceUnder(GameObject go, GameObject parent)
    {
        var t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab, int layer)
    {
        var go = AddChild(parent, prefab);
        if (go != null && layer != -1) SetLayer(go, layer);
        return go;
    }

    public static T AddChild<T>(GameObject parent) where T : Component
    {
        var go = AddChild(parent);
        go.name = GetTypeName<T>();
        return go.AddComponent<T>();
    }

    public static T AddChild<T>(GameObject parent, bool undo) where T : Component { return AddChild<T>(parent); }

    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        var comp = Peek<T>(go);
        if (comp == null) comp = go.AddComponent<T>();
        return comp;
    }

    public static GameObject GetRoot(GameObject go)
    {
        var t = go.transform;
        for (;;)
        {
            var parent = t.parent;
            if (parent == null) break;
            t = parent;
        }
        return t.gameObject;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        var t = go.transform;
        while (t != null)
        {
            var comp = Peek<T>(t.gameObject);
            if (comp != null) return comp;
            t = t.parent;
        }
        return null;
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        return trans != null ? FindInParents<T>(trans.gameObject) : null;
    }

    /// <summary>
    /// The stub always uses Object.Destroy, even outside play mode, where NGUI uses
    /// DestroyImmediate instead.
    /// </summary>
    public static void Destroy(UnityEngine.Object obj)
    {
        if (obj == null) return;
        GameObject go = null;
        if (obj is Transform) go = ((Transform)obj).gameObject;
        else if (obj is GameObject) go = (GameObject)obj;
        if (go != null)
        {
            go.SetActive(false);
            go.transform.parent = null;
            UnityEngine.Object.Destroy(go);
        }
        else UnityEngine.Object.Destroy(obj);
    }

    public static void DestroyImmediate(UnityEngine.Object obj)
    {
        if (obj == null) return;
        UnityEngine.Object.DestroyImmediate(obj);
    }

    static void Activate(Transform t, bool compatibilityMode)
    {
        SetActiveSelf(t.gameObject, true);
        if (compatibilityMode)
        {
            for (int i = 0; i < t.childCount; ++i)
                if (t.GetChild(i).gameObject.activeSelf) return;
            for (int i = 0; i < t.childCount; ++i) Activate(t.GetChild(i), true);
        }
    }

    static void Deactivate(Transform t) { SetActiveSelf(t.gameObject, false); }

    public static void SetActive(GameObject go, bool state) { SetActive(go, state, true); }

    public static void SetActive(GameObject go, bool state, bool compatibilityMode)
    {
        if (go == null) return;
        if (state) Activate(go.transform, compatibilityMode);
        else Deactivate(go.transform);
    }

    public static void SetActiveChildren(GameObject go, bool state)
    {
        var t = go.transform;
        if (state) for (int i = 0; i < t.childCount; ++i) Activate(t.GetChild(i), true);
        else for (int i = 0; i < t.childCount; ++i) Deactivate(t.GetChild(i));
    }

    public static void SetActiveSelf(GameObject go, bool state) { if (go != null) go.SetActive(state); }

    public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }
    public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        var t = go.transform;
        for (int i = 0; i < t.childCount; ++i) SetLayer(t.GetChild(i).gameObject, layer);
    }

    public static void SetChildLayer(Transform t, int layer)
    {
        for (int i = 0; i < t.childCount; ++i)
        {
            var child = t.GetChild(i);
            child.gameObject.layer = layer;
            SetChildLayer(child, layer);
        }
    }

    /// <summary>
    /// Both do nothing in this stub. NGUI notifies the UIRects under go that their parent changed,
    /// and builds draw calls at once.
    /// </summary>
    public static void MarkParentAsChanged(GameObject go) { }
    public static void ImmediatelyCreateDrawCalls(GameObject root) { }
    public static void SetDirty(UnityEngine.Object obj) { }
    public static void SetDirty(UnityEngine.Object obj, string undoName) { }
    public static void RegisterUndo(UnityEngine.Object obj, string name) { }

    public static int CalculateNextDepth(GameObject go)
    {
        if (go == null) return 0;
        int depth = -1;
        foreach (var w in go.GetComponentsInChildren<UIWidget>()) depth = Mathf.Max(depth, w.depth);
        return depth + 1;
    }

    /// <summary>
    /// The stub ignores ignoreChildrenWithColliders, unlike NGUI, which skips widgets carrying a
    /// collider when the flag is true.
    /// </summary>
    public static int CalculateNextDepth(GameObject go, bool ignoreChildrenWithColliders) { return CalculateNextDepth(go); }

    // Adds adjustment to the depth of the panels (or, without panels, the widgets) under go.
    public static int AdjustDepth(GameObject go, int adjustment)
    {
        if (go == null) return 0;
        var panel = Peek<UIPanel>(go);
        if (panel != null)
        {
            foreach (var p in go.GetComponentsInChildren<UIPanel>(true)) p.depth = p.depth + adjustment;
            return 1;
        }
        panel = FindInParents<UIPanel>(go);
        if (panel == null) return 0;
        foreach (var w in go.GetComponentsInChildren<UIWidget>(true)) w.depth = w.depth + adjustment;
        return 2;
    }

    public static void NormalizeDepths()
    {
        NormalizeWidgetDepths();
        NormalizePanelDepths();
    }

    public static void NormalizeWidgetDepths()
    {
        var list = new List<UIWidget>(UnityEngine.Object.FindObjectsOfType<UIWidget>());
        NormalizeWidgetDepths(list);
    }

    static void NormalizeWidgetDepths(List<UIWidget> list)
    {
        if (list.Count == 0) return;
        list.Sort(UIWidget.FullCompareFunc);
        int start = 0;
        int current = list[0].depth;
        foreach (var w in list)
        {
            if (w.depth == current) w.depth = start;
            else { current = w.depth; w.depth = ++start; }
        }
    }

    public static void NormalizePanelDepths()
    {
        var list = new List<UIPanel>(UnityEngine.Object.FindObjectsOfType<UIPanel>());
        if (list.Count == 0) return;
        list.Sort(UIPanel.CompareFunc);
        int start = 0;
        int current = list[0].depth;
        foreach (var p in list)
        {
            if (p.depth == current) p.depth = start;
            else { current = p.depth; p.depth = ++start; }
        }
    }

}

public static class NGUIMath
{
    public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        var v = Vector2.zero;
        if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
        else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
        else v.x = 0f;
        if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
        else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
        else v.y = 0f;
        return v;
    }



    public static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
    {
        var offset = Vector2.zero;
        float contentX = maxRect.x - minRect.x, contentY = maxRect.y - minRect.y;
        float areaX = maxArea.x - minArea.x, areaY = maxArea.y - minArea.y;
        if (contentX > areaX) { float diff = contentX - areaX; minArea.x -= diff; maxArea.x += diff; }
        if (contentY > areaY) { float diff = contentY - areaY; minArea.y -= diff; maxArea.y += diff; }
        if (minRect.x < minArea.x) offset.x += minArea.x - minRect.x;
        if (maxRect.x > maxArea.x) offset.x -= maxRect.x - maxArea.x;
        if (minRect.y < minArea.y) offset.y += minArea.y - minRect.y;
        if (maxRect.y > maxArea.y) offset.y -= maxRect.y - maxArea.y;
        return offset;
    }

    public static Bounds CalculateRelativeWidgetBounds(Transform trans) { return CalculateRelativeWidgetBounds(trans, trans, false); }
    public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive) { return CalculateRelativeWidgetBounds(trans, trans, considerInactive); }
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content) { return CalculateRelativeWidgetBounds(relativeTo, content, false); }

    // The bounds of the widgets under content, in relativeTo's space.
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive, bool isRoot = true)
    {
        if (content == null || relativeTo == null) return new Bounds(Vector3.zero, Vector3.zero);
        bool isSet = false;
        var b = new Bounds(Vector3.zero, Vector3.zero);
        foreach (var w in content.GetComponentsInChildren<UIWidget>(considerInactive))
        {
            if (w == null || (!considerInactive && !w.enabled)) continue;
            foreach (var wc in w.worldCorners)
            {
                var v = relativeTo.InverseTransformPoint(wc);
                if (!isSet) { b = new Bounds(v, Vector3.zero); isSet = true; }
                else b.Encapsulate(v);
            }
        }
        if (!isSet) return new Bounds(relativeTo.InverseTransformPoint(content.position), Vector3.zero);
        return b;
    }

    /// <summary>
    /// This is the closed form of NGUI's lerp loop, which runs once per millisecond. When strength
    /// is 1000 or more, it returns 1 even if deltaTime rounds to 0 ms, where NGUI's loop returns 0.
    /// </summary>
    public static float SpringLerp(float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        float step = 0.001f * strength;
        if (step >= 1f) return 1f;
        return 1f - Mathf.Pow(1f - step, ms);
    }

    public static float SpringLerp(float from, float to, float strength, float deltaTime)
    {
        return Mathf.Lerp(from, to, SpringLerp(strength, deltaTime));
    }

    public static Vector2 SpringLerp(Vector2 from, Vector2 to, float strength, float deltaTime)
    {
        return Vector2.Lerp(from, to, SpringLerp(strength, deltaTime));
    }

    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        return Vector3.Lerp(from, to, SpringLerp(strength, deltaTime));
    }

    public static Quaternion SpringLerp(Quaternion from, Quaternion to, float strength, float deltaTime)
    {
        return Quaternion.Slerp(from, to, SpringLerp(strength, deltaTime));
    }

}

public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }
    public enum SymbolStyle { None, Normal, Colored, NoOutline }


    static bool IsHex(char ch) { return (ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'f') || (ch >= 'A' && ch <= 'F'); }

    // The length of the markup tag at index, or 0 when there is none.
    public static int ParseSymbolLength(string text, int index)
    {
        if (index + 2 >= text.Length || text[index] != '[') return 0;
        if (text[index + 2] == ']')
        {
            char c = text[index + 1];
            if (c == '-' || c == 'b' || c == 'i' || c == 'u' || c == 's' || c == 'c') return 3;
            return 0;
        }
        int close = text.IndexOf(']', index);
        if (close < 0) return 0;
        string tag = text.Substring(index + 1, close - index - 1);
        switch (tag)
        {
            case "/b": case "/i": case "/u": case "/s": case "/c": case "sub": case "sup": case "/sub": case "/sup": case "/url": case "/t":
                return tag.Length + 2;
        }
        if (tag.StartsWith("url=") || tag.StartsWith("t=")) return tag.Length + 2;
        if (tag.Length == 6 || tag.Length == 8)
        {
            foreach (char ch in tag) if (!IsHex(ch)) return 0;
            return tag.Length + 2;
        }
        if (tag.Length == 2 && IsHex(tag[0]) && IsHex(tag[1])) return 4;
        return 0;
    }

    /// <summary>
    /// A null text gives an empty string in this stub, where NGUI returns null.
    /// </summary>
    public static string StripSymbols(string text)
    {
        if (string.IsNullOrEmpty(text) || text.IndexOf('[') < 0) return text ?? "";
        var sb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length;)
        {
            int n = text[i] == '[' ? ParseSymbolLength(text, i) : 0;
            if (n > 0) { i += n; continue; }
            sb.Append(text[i]);
            ++i;
        }
        return sb.ToString();
    }
}
