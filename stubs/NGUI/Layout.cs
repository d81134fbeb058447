// Part of the NGUI replacement (a stand-in for NGUI: no drawing). Layout and scrolling:
// UIGrid and UITable lay their children out, UIScrollView moves its panel's content,
// SpringPanel glides it, UICenterOnChild, UIWrapContent, UIDragScrollView and the
// progress bar family (UIProgressBar, UISlider, UIScrollBar) with their events.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public delegate void OnReposition();
    public enum Arrangement { Horizontal, Vertical, CellSnap }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool animateSmoothly = false;
    public bool hideInactive = false;
    public bool keepWithinPanel = false;
    public OnReposition onReposition;
    public Comparison<Transform> onCustomSort;
    [SerializeField] bool sorted = false;

    protected bool mReposition = false;
    protected UIPanel mPanel;
    protected bool mInitDone = false;

    public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

    public List<Transform> GetChildList()
    {
        var myTrans = transform;
        var list = new List<Transform>();
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            var t = myTrans.GetChild(i);
            if (!hideInactive || (t != null && t.gameObject.activeSelf)) list.Add(t);
        }
        if (sorting != Sorting.None && arrangement != Arrangement.CellSnap)
        {
            if (sorting == Sorting.Alphabetic) SortStable(list, SortByName);
            else if (sorting == Sorting.Horizontal) SortStable(list, SortHorizontal);
            else if (sorting == Sorting.Vertical) SortStable(list, SortVertical);
            else if (onCustomSort != null) SortStable(list, onCustomSort);
            else Sort(list);
        }
        return list;
    }

    internal static void SortStable(List<Transform> list, Comparison<Transform> cmp)
    {
        var idx = new Dictionary<Transform, int>();
        for (int i = 0; i < list.Count; ++i) idx[list[i]] = i;
        list.Sort((a, b) => { int c = cmp(a, b); return c != 0 ? c : idx[a].CompareTo(idx[b]); });
    }

    public Transform GetChild(int index)
    {
        var list = GetChildList();
        return (index < list.Count) ? list[index] : null;
    }

    public int GetIndex(Transform trans) { return GetChildList().IndexOf(trans); }

    public void AddChild(Transform trans) { AddChild(trans, true); }

    public void AddChild(Transform trans, bool sort)
    {
        if (trans != null)
        {
            trans.parent = transform;
            ResetPosition(GetChildList());
        }
    }

    public bool RemoveChild(Transform t)
    {
        var list = GetChildList();
        if (list.Remove(t)) { ResetPosition(list); return true; }
        return false;
    }

    protected virtual void Init()
    {
        mInitDone = true;
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
    }

    protected virtual void Start()
    {
        if (!mInitDone) Init();
        bool smooth = animateSmoothly;
        animateSmoothly = false;
        Reposition();
        animateSmoothly = smooth;
        enabled = false;
    }

    protected virtual void Update()
    {
        Reposition();
        enabled = false;
    }

    public static int SortByName(Transform a, Transform b) { return string.Compare(a.name, b.name, StringComparison.Ordinal); }
    public static int SortHorizontal(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }
    public static int SortVertical(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }

    protected virtual void Sort(List<Transform> list) { }

    public virtual void Reposition()
    {
        if (!mInitDone) Init();
        if (sorted)
        {
            sorted = false;
            if (sorting == Sorting.None) sorting = Sorting.Alphabetic;
        }
        var list = GetChildList();
        ResetPosition(list);
        if (keepWithinPanel) ConstrainWithinPanel();
        if (onReposition != null) onReposition();
    }

    public void ConstrainWithinPanel()
    {
        if (mPanel != null)
        {
            mPanel.ConstrainTargetToBounds(transform, true);
            var sv = NGUITools.Peek<UIScrollView>(mPanel.gameObject);
            if (sv != null) sv.UpdateScrollbars(true);
        }
    }

    protected virtual void ResetPosition(List<Transform> list)
    {
        mReposition = false;
        int x = 0, y = 0, maxX = 0, maxY = 0;
        for (int i = 0; i < list.Count; ++i)
        {
            var t = list[i];
            var pos = t.localPosition;
            float depth = pos.z;
            if (arrangement == Arrangement.CellSnap)
            {
                if (cellWidth > 0) pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
                if (cellHeight > 0) pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
            }
            else pos = (arrangement == Arrangement.Horizontal)
                ? new Vector3(cellWidth * x, -cellHeight * y, depth)
                : new Vector3(cellWidth * y, -cellHeight * x, depth);
            // In this stub each child is placed at once, and animateSmoothly has no effect. In
            // NGUI, when animateSmoothly is on during play, the grid glides children to these
            // positions with a spring.
            t.localPosition = pos;
            maxX = Mathf.Max(maxX, x);
            maxY = Mathf.Max(maxY, y);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
        if (pivot != UIWidget.Pivot.TopLeft)
        {
            var po = NGUIMath.GetPivotOffset(pivot);
            float fx, fy;
            if (arrangement == Arrangement.Horizontal)
            {
                fx = Mathf.Lerp(0f, maxX * cellWidth, po.x);
                fy = Mathf.Lerp(-maxY * cellHeight, 0f, po.y);
            }
            else
            {
                fx = Mathf.Lerp(0f, maxY * cellWidth, po.x);
                fy = Mathf.Lerp(-maxX * cellHeight, 0f, po.y);
            }
            foreach (var t in list)
            {
                var pos = t.localPosition;
                pos.x -= fx;
                pos.y -= fy;
                t.localPosition = pos;
            }
        }
    }
}

public class UITable : MonoBehaviour
{
    public delegate void OnReposition();
    public enum Direction { Down, Up }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public int columns = 0;
    public Direction direction = Direction.Down;
    public Sorting sorting = Sorting.None;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public UIWidget.Pivot cellAlignment = UIWidget.Pivot.TopLeft;
    public bool hideInactive = true;
    public bool keepWithinPanel = false;
    public Vector2 padding = Vector2.zero;
    public OnReposition onReposition;
    public Comparison<Transform> onCustomSort;

    protected UIPanel mPanel;
    protected bool mInitDone = false;
    protected bool mReposition = false;

    public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

    public List<Transform> GetChildList()
    {
        var myTrans = transform;
        var list = new List<Transform>();
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            var t = myTrans.GetChild(i);
            if (!hideInactive || (t != null && t.gameObject.activeInHierarchy)) list.Add(t);
        }
        if (sorting != Sorting.None)
        {
            if (sorting == Sorting.Alphabetic) UIGrid.SortStable(list, UIGrid.SortByName);
            else if (sorting == Sorting.Horizontal) UIGrid.SortStable(list, UIGrid.SortHorizontal);
            else if (sorting == Sorting.Vertical) UIGrid.SortStable(list, UIGrid.SortVertical);
            else if (onCustomSort != null) UIGrid.SortStable(list, onCustomSort);
            else Sort(list);
        }
        return list;
    }

    protected virtual void Sort(List<Transform> list) { list.Sort(UIGrid.SortByName); }

    protected virtual void Start()
    {
        Init();
        Reposition();
        enabled = false;
    }

    protected virtual void Init()
    {
        mInitDone = true;
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
    }

    protected virtual void LateUpdate()
    {
        if (mReposition) Reposition();
        enabled = false;
    }

    protected void RepositionVariableSize(List<Transform> children)
    {
        float xOffset = 0, yOffset = 0;
        int cols = columns > 0 ? children.Count / columns + 1 : 1;
        int rows = columns > 0 ? columns : children.Count;
        var bounds = new Bounds[cols, rows];
        var boundsRows = new Bounds[rows];
        var boundsCols = new Bounds[cols];
        int x = 0, y = 0;
        for (int i = 0; i < children.Count; ++i)
        {
            var t = children[i];
            var b = NGUIMath.CalculateRelativeWidgetBounds(t, t, !hideInactive);
            var scale = t.localScale;
            b.min = Vector3.Scale(b.min, scale);
            b.max = Vector3.Scale(b.max, scale);
            bounds[y, x] = b;
            boundsRows[x].Encapsulate(b);
            boundsCols[y].Encapsulate(b);
            if (++x >= columns && columns > 0) { x = 0; ++y; }
        }
        x = 0; y = 0;
        var po = NGUIMath.GetPivotOffset(cellAlignment);
        for (int i = 0; i < children.Count; ++i)
        {
            var t = children[i];
            var b = bounds[y, x];
            var br = boundsRows[x];
            var bc = boundsCols[y];
            var pos = t.localPosition;
            pos.x = xOffset + b.extents.x - b.center.x;
            pos.x -= Mathf.Lerp(0f, b.max.x - b.min.x - br.max.x + br.min.x, po.x) - padding.x;
            if (direction == Direction.Down)
            {
                pos.y = -yOffset - b.extents.y - b.center.y;
                pos.y += Mathf.Lerp(b.max.y - b.min.y - bc.max.y + bc.min.y, 0f, po.y) - padding.y;
            }
            else
            {
                pos.y = yOffset + b.extents.y - b.center.y;
                pos.y -= Mathf.Lerp(0f, b.max.y - b.min.y - bc.max.y + bc.min.y, po.y) - padding.y;
            }
            xOffset += br.size.x + padding.x * 2f;
            t.localPosition = pos;
            if (++x >= columns && columns > 0)
            {
                x = 0; ++y;
                xOffset = 0f;
                yOffset += bc.size.y + padding.y * 2f;
            }
        }
        if (pivot != UIWidget.Pivot.TopLeft)
        {
            po = NGUIMath.GetPivotOffset(pivot);
            var b = NGUIMath.CalculateRelativeWidgetBounds(transform, transform, !hideInactive);
            float fx = Mathf.Lerp(0f, b.size.x, po.x);
            float fy = Mathf.Lerp(-b.size.y, 0f, po.y);
            var myTrans = transform;
            for (int i = 0; i < myTrans.childCount; ++i)
            {
                var t = myTrans.GetChild(i);
                var pos = t.localPosition;
                pos.x -= fx;
                pos.y -= fy;
                t.localPosition = pos;
            }
        }
    }

    public virtual void Reposition()
    {
        if (!mInitDone) Init();
        mReposition = false;
        var ch = GetChildList();
        if (ch.Count > 0) RepositionVariableSize(ch);
        if (keepWithinPanel && mPanel != null)
        {
            mPanel.ConstrainTargetToBounds(transform, true);
            var sv = NGUITools.Peek<UIScrollView>(mPanel.gameObject);
            if (sv != null) sv.UpdateScrollbars(true);
        }
        if (onReposition != null) onReposition();
    }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
    public enum DragEffect { None, Momentum, MomentumAndSpring }
    public enum ShowCondition { Always, OnlyIfNeeded, WhenDragging }
    public delegate void OnDragNotification();

    public static List<UIScrollView> list = new List<UIScrollView>();

    public Movement movement = Movement.Horizontal;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public bool restrictWithinPanel = true;
    public bool constrainOnDrag = false;
    public bool disableDragIfFits = false;
    public bool smoothDragStart = true;
    public bool iOSDragEmulation = true;
    public float scrollWheelFactor = 0.25f;
    public float momentumAmount = 35f;
    public float dampenStrength = 9f;
    [NonSerialized] public UIProgressBar horizontalScrollBar;
    [NonSerialized] public UIProgressBar verticalScrollBar;
    public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;
    public Vector2 customMovement = new Vector2(1f, 0f);
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
    public OnDragNotification onDragStarted;
    public OnDragNotification onDragFinished;
    public OnDragNotification onMomentumMove;
    public OnDragNotification onStoppedMoving;
    [NonSerialized] public UICenterOnChild centerOnChild = null;

    protected UIPanel mPanel;
    protected Vector3 mMomentum = Vector3.zero;
    protected bool mPressed = false;
    protected Bounds mBounds;
    protected bool mCalculatedBounds = false;
    protected bool mShouldMove = false;
    protected bool mIgnoreCallbacks = false;
    protected int mDragID = -10;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null)
            {
                mPanel = NGUITools.Peek<UIPanel>(gameObject);
                if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>();
            }
            return mPanel;
        }
    }

    public bool isDragging { get { return mPressed; } }

    public virtual Bounds bounds
    {
        get
        {
            if (!mCalculatedBounds)
            {
                mCalculatedBounds = true;
                mBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
            }
            return mBounds;
        }
    }

    public bool canMoveHorizontally
    {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
    }

    public bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
    }

    public virtual bool shouldMoveHorizontally
    {
        get
        {
            float size = bounds.size.x;
            if (panel.clipping == UIDrawCall.Clipping.SoftClip) size += panel.clipSoftness.x * 2f;
            return Mathf.RoundToInt(size - panel.width) > 0;
        }
    }

    public virtual bool shouldMoveVertically
    {
        get
        {
            float size = bounds.size.y;
            if (panel.clipping == UIDrawCall.Clipping.SoftClip) size += panel.clipSoftness.y * 2f;
            return Mathf.RoundToInt(size - panel.height) > 0;
        }
    }

    /// <summary>
    /// In this stub, setting the momentum only stores it and sets mShouldMove. No code here moves
    /// the content by it. In NGUI, the scroll view moves the content by its momentum each frame and
    /// dampens it by dampenStrength.
    /// </summary>
    public Vector3 currentMomentum { get { return mMomentum; } set { mMomentum = value; mShouldMove = true; } }

    protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDisable() { list.Remove(this); mPressed = false; }

    public bool RestrictWithinBounds(bool instant) { return RestrictWithinBounds(instant, true, true); }

    public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
    {
        var b = bounds;
        var constraint = panel.CalculateConstrainOffset(b.min, b.max);
        if (!horizontal) constraint.x = 0f;
        if (!vertical) constraint.y = 0f;
        if (constraint.sqrMagnitude > 0.1f)
        {
            if (!instant && dragEffect == DragEffect.MomentumAndSpring)
            {
                var pos = transform.localPosition + constraint;
                pos.x = Mathf.Round(pos.x);
                pos.y = Mathf.Round(pos.y);
                SpringPanel.Begin(gameObject, pos, 8f);
            }
            else
            {
                MoveRelative(constraint);
                if (Mathf.Abs(constraint.x) > 0.01f) mMomentum.x = 0;
                if (Mathf.Abs(constraint.y) > 0.01f) mMomentum.y = 0;
                if (Mathf.Abs(constraint.z) > 0.01f) mMomentum.z = 0;
            }
            return true;
        }
        return false;
    }

    public void DisableSpring()
    {
        var sp = NGUITools.Peek<SpringPanel>(gameObject);
        if (sp != null) sp.enabled = false;
    }

    public void UpdateScrollbars() { UpdateScrollbars(true); }

    public virtual void UpdateScrollbars(bool recalculateBounds)
    {
        if (recalculateBounds) mCalculatedBounds = false;
        if (horizontalScrollBar == null && verticalScrollBar == null) return;
        var b = bounds;
        Vector2 bmin = b.min, bmax = b.max;
        if (horizontalScrollBar != null && bmax.x > bmin.x)
        {
            var clip = panel.finalClipRegion;
            float ext = clip.z * 0.5f;
            float viewMin = clip.x - ext - b.min.x, viewMax = b.max.x - (clip.x + ext);
            UpdateScrollbar(horizontalScrollBar, viewMin, viewMax, b.size.x, clip.z, false);
        }
        if (verticalScrollBar != null && bmax.y > bmin.y)
        {
            var clip = panel.finalClipRegion;
            float ext = clip.w * 0.5f;
            float viewMin = clip.y - ext - b.min.y, viewMax = b.max.y - (clip.y + ext);
            UpdateScrollbar(verticalScrollBar, viewMin, viewMax, b.size.y, clip.w, true);
        }
    }

    protected void UpdateScrollbar(UIProgressBar slider, float contentMin, float contentMax, float contentSize, float viewSize, bool inverted)
    {
        mIgnoreCallbacks = true;
        float contentPadding;
        if (viewSize < contentSize)
        {
            contentMin = Mathf.Clamp01(contentMin / contentSize);
            contentMax = Mathf.Clamp01(contentMax / contentSize);
            contentPadding = contentMin + contentMax;
            slider.value = inverted ? ((contentPadding > 0.001f) ? 1f - contentMin / contentPadding : 0f)
                                    : ((contentPadding > 0.001f) ? contentMin / contentPadding : 1f);
        }
        else
        {
            contentMin = Mathf.Clamp01(-contentMin / contentSize);
            contentMax = Mathf.Clamp01(-contentMax / contentSize);
            contentPadding = contentMin + contentMax;
            slider.value = inverted ? ((contentPadding > 0.001f) ? 1f - contentMin / contentPadding : 0f)
                                    : ((contentPadding > 0.001f) ? contentMin / contentPadding : 1f);
            if (contentSize > 0)
            {
                contentMin = Mathf.Clamp01(contentMin / contentSize);
                contentMax = Mathf.Clamp01(contentMax / contentSize);
                contentPadding = contentMin + contentMax;
            }
        }
        var sb = slider as UIScrollBar;
        if (sb != null) sb.barSize = 1f - contentPadding;
        mIgnoreCallbacks = false;
    }

    public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        DisableSpring();
        var b = bounds;
        if (b.min.x == b.max.x || b.min.y == b.max.y) return;
        var p = panel;
        var clip = p.finalClipRegion;
        float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
        float left = b.min.x + hx, right = b.max.x - hx, bottom = b.min.y + hy, top = b.max.y - hy;
        if (p.clipping == UIDrawCall.Clipping.SoftClip)
        {
            left -= p.clipSoftness.x; right += p.clipSoftness.x;
            bottom -= p.clipSoftness.y; top += p.clipSoftness.y;
        }
        float ox = Mathf.Lerp(left, right, x);
        float oy = Mathf.Lerp(top, bottom, y);
        if (!updateScrollbars)
        {
            var pos = transform.localPosition;
            if (canMoveHorizontally) pos.x += clip.x - ox;
            if (canMoveVertically) pos.y += clip.y - oy;
            transform.localPosition = pos;
        }
        if (canMoveHorizontally) clip.x = ox;
        if (canMoveVertically) clip.y = oy;
        var cr = p.baseClipRegion;
        p.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);
        if (updateScrollbars) UpdateScrollbars(mDragID == -10);
    }

    public void InvalidateBounds() { mCalculatedBounds = false; }

    public void ResetPosition()
    {
        if (!gameObject.activeInHierarchy) return;
        mCalculatedBounds = false;
        var pv = NGUIMath.GetPivotOffset(contentPivot);
        SetDragAmount(pv.x, 1f - pv.y, false);
        SetDragAmount(pv.x, 1f - pv.y, true);
    }

    public void UpdatePosition()
    {
        if (!mIgnoreCallbacks && (horizontalScrollBar != null || verticalScrollBar != null))
        {
            mIgnoreCallbacks = true;
            mCalculatedBounds = false;
            var pv = NGUIMath.GetPivotOffset(contentPivot);
            float x = (horizontalScrollBar != null) ? horizontalScrollBar.value : pv.x;
            float y = (verticalScrollBar != null) ? verticalScrollBar.value : 1f - pv.y;
            SetDragAmount(x, y, false);
            UpdateScrollbars(true);
            mIgnoreCallbacks = false;
        }
    }

    public void OnScrollBar()
    {
        if (!mIgnoreCallbacks)
        {
            mIgnoreCallbacks = true;
            float x = (horizontalScrollBar != null) ? horizontalScrollBar.value : 0f;
            float y = (verticalScrollBar != null) ? verticalScrollBar.value : 0f;
            SetDragAmount(x, y, false);
            mIgnoreCallbacks = false;
        }
    }

    public virtual void MoveRelative(Vector3 relative)
    {
        transform.localPosition = transform.localPosition + relative;
        var p = panel;
        var co = p.clipOffset;
        co.x -= relative.x;
        co.y -= relative.y;
        p.clipOffset = co;
        UpdateScrollbars(false);
    }

    public void MoveAbsolute(Vector3 absolute)
    {
        var a = transform.InverseTransformPoint(absolute);
        var b = transform.InverseTransformPoint(Vector3.zero);
        MoveRelative(a - b);
    }

    protected virtual bool shouldMove
    {
        get
        {
            if (!disableDragIfFits) return true;
            var b = bounds;
            var clip = panel.finalClipRegion;
            return (canMoveHorizontally && b.size.x > clip.z) || (canMoveVertically && b.size.y > clip.w);
        }
    }

    // A press or release from a UIDragScrollView, as NGUI's: a release recentres (or restricts)
    // the content and fires onDragFinished; no drag physics are simulated.
    public void Press(bool pressed)
    {
        if (!enabled || !gameObject.activeInHierarchy) return;
        mCalculatedBounds = false;
        mShouldMove = shouldMove;
        if (!mShouldMove) return;
        mPressed = pressed;
        if (pressed)
        {
            mMomentum = Vector3.zero;
            DisableSpring();
        }
        else
        {
            if (centerOnChild != null) centerOnChild.Recenter();
            else if (restrictWithinPanel && panel.clipping != UIDrawCall.Clipping.None)
                RestrictWithinBounds(dragEffect == DragEffect.None, canMoveHorizontally, canMoveVertically);
            if (onDragFinished != null) onDragFinished();
            mShouldMove = false;
            if (onStoppedMoving != null) onStoppedMoving();
        }
    }

    /// <summary>
    /// This does nothing in this stub. NGUI's Drag reads the current touch's movement and moves the
    /// content, building up momentum.
    /// </summary>
    public void Drag() { }

    // Moves the content by delta (local units), firing onDragStarted as a drag's start does.
    public void Drag(Vector2 delta)
    {
        if (onDragStarted != null) onDragStarted();
        var offset = new Vector3(canMoveHorizontally ? delta.x : 0f, canMoveVertically ? delta.y : 0f, 0f);
        if (offset.sqrMagnitude > 0f) MoveRelative(offset);
    }
    /// <summary>
    /// This does nothing in this stub. In NGUI, the scroll wheel adds momentum scaled by
    /// scrollWheelFactor.
    /// </summary>
    public void Scroll(float delta) { }
}

public class UIDragScrollView : MonoBehaviour
{
    [NonSerialized] public UIScrollView scrollView;
    [NonSerialized] UIScrollView draggablePanel;

    UIScrollView Find()
    {
        if (scrollView == null) scrollView = draggablePanel;
        if (scrollView == null)
        {
            var t = transform.parent;
            scrollView = t != null ? NGUITools.FindInParents<UIScrollView>(t.gameObject) : null;
        }
        return scrollView;
    }

    protected virtual void Start() { Find(); }

    /// <summary>
    /// In this stub only presses and releases are passed on to the scroll view. NGUI's
    /// UIDragScrollView also forwards drags and scroll-wheel input.
    /// </summary>
    void OnPress(bool pressed)
    {
        var sv = Find();
        if (sv != null && enabled && gameObject.activeInHierarchy) sv.Press(pressed);
    }
}

public class SpringPanel : MonoBehaviour
{
    public static SpringPanel current;
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    UIPanel mPanel;
    UIScrollView mDrag;

    protected virtual void Start()
    {
        mPanel = NGUITools.Peek<UIPanel>(gameObject);
        mDrag = NGUITools.Peek<UIScrollView>(gameObject);
    }

    protected virtual void Update() { AdvanceTowardsPosition(); }

    protected virtual void AdvanceTowardsPosition()
    {
        if (mPanel == null) Start();
        // Time.deltaTime follows Time.timeScale, so in this stub the glide slows with the time
        // scale and halts while it is zero. NGUI's SpringPanel steps on its own real-time clock,
        // which the time scale does not affect.
        float delta = Time.deltaTime;
        bool trigger = false;
        var t = transform;
        var before = t.localPosition;
        var after = NGUIMath.SpringLerp(before, target, strength, delta);
        if ((after - target).sqrMagnitude < 0.01f)
        {
            after = target;
            enabled = false;
            trigger = true;
        }
        t.localPosition = after;
        var offset = after - before;
        if (mPanel != null)
        {
            var cr = mPanel.clipOffset;
            cr.x -= offset.x;
            cr.y -= offset.y;
            mPanel.clipOffset = cr;
        }
        if (mDrag != null) mDrag.UpdateScrollbars(false);
        if (trigger && onFinished != null)
        {
            current = this;
            try { onFinished(); }
            finally { current = null; }
        }
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        var sp = NGUITools.Peek<SpringPanel>(go);
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public float springStrength = 8f;
    public float nextPageThreshold = 0f;
    public SpringPanel.OnFinished onFinished;
    public OnCenterCallback onCenter;

    UIScrollView mScrollView;
    GameObject mCenteredObject;

    public GameObject centeredObject { get { return mCenteredObject; } }

    protected virtual void Start() { Recenter(); }

    protected virtual void OnEnable()
    {
        if (mScrollView != null) { mScrollView.centerOnChild = this; Recenter(); }
    }

    protected virtual void OnDisable() { if (mScrollView != null) mScrollView.centerOnChild = null; }

    void OnDragFinished() { if (enabled) Recenter(); }

    bool FindScrollView()
    {
        if (mScrollView == null)
        {
            mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
            if (mScrollView != null)
            {
                mScrollView.centerOnChild = this;
                mScrollView.onDragFinished += OnDragFinished;
            }
        }
        return mScrollView != null;
    }

    /// <summary>
    /// In this stub nextPageThreshold is never read, and the active child nearest the panel's
    /// centre is always chosen. In NGUI, a drag past that threshold can move to the next or
    /// previous child instead.
    /// </summary>
    public void Recenter()
    {
        if (!FindScrollView() || mScrollView.panel == null) return;
        var trans = transform;
        if (trans.childCount == 0) return;
        var corners = mScrollView.panel.worldCorners;
        var panelCenter = (corners[2] + corners[0]) * 0.5f;
        float min = float.MaxValue;
        Transform closest = null;
        for (int i = 0; i < trans.childCount; ++i)
        {
            var t = trans.GetChild(i);
            if (!t.gameObject.activeInHierarchy) continue;
            float sqrDist = (t.position - panelCenter).sqrMagnitude;
            if (sqrDist < min) { min = sqrDist; closest = t; }
        }
        CenterOn(closest, panelCenter);
    }

    void CenterOn(Transform target, Vector3 panelCenter)
    {
        if (target != null && mScrollView != null && mScrollView.panel != null)
        {
            var panelTrans = mScrollView.panel.transform;
            mCenteredObject = target.gameObject;
            var cp = panelTrans.InverseTransformPoint(target.position);
            var cc = panelTrans.InverseTransformPoint(panelCenter);
            var localOffset = cp - cc;
            if (!mScrollView.canMoveHorizontally) localOffset.x = 0f;
            if (!mScrollView.canMoveVertically) localOffset.y = 0f;
            localOffset.z = 0f;
            SpringPanel.Begin(mScrollView.panel.gameObject, panelTrans.localPosition - localOffset, springStrength).onFinished = onFinished;
        }
        else mCenteredObject = null;
        if (onCenter != null) onCenter(mCenteredObject);
    }

    public void CenterOn(Transform target)
    {
        if (FindScrollView() && mScrollView.panel != null)
        {
            var corners = mScrollView.panel.worldCorners;
            var panelCenter = (corners[2] + corners[0]) * 0.5f;
            CenterOn(target, panelCenter);
        }
        else
        {
            mCenteredObject = target != null ? target.gameObject : null;
            if (onCenter != null) onCenter(mCenteredObject);
        }
    }
}

public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    public int itemSize = 100;
    public bool cullContent = true;
    public int minIndex = 0;
    public int maxIndex = 0;
    public bool hideInactive = false;
    public OnInitializeItem onInitializeItem;

    protected Transform mTrans;
    protected UIPanel mPanel;
    protected UIScrollView mScroll;
    protected bool mHorizontal = false;
    protected bool mFirstTime = true;
    protected List<Transform> mChildren = new List<Transform>();

    protected virtual void Start()
    {
        SortBasedOnScrollMovement();
        WrapContent();
        if (mScroll != null) mScroll.panel.onClipMove = OnMove;
        mFirstTime = false;
    }

    protected virtual void OnMove(UIPanel panel) { WrapContent(); }

    public virtual void SortBasedOnScrollMovement()
    {
        if (!CacheScrollView()) return;
        CollectChildren();
        if (mHorizontal) UIGrid.SortStable(mChildren, UIGrid.SortHorizontal);
        else UIGrid.SortStable(mChildren, UIGrid.SortVertical);
        ResetChildPositions();
    }

    public virtual void SortAlphabetically()
    {
        if (!CacheScrollView()) return;
        CollectChildren();
        UIGrid.SortStable(mChildren, UIGrid.SortByName);
        ResetChildPositions();
    }

    void CollectChildren()
    {
        mChildren.Clear();
        for (int i = 0; i < mTrans.childCount; ++i)
        {
            var t = mTrans.GetChild(i);
            if (hideInactive && !t.gameObject.activeInHierarchy) continue;
            mChildren.Add(t);
        }
    }

    protected bool CacheScrollView()
    {
        mTrans = transform;
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        mScroll = mPanel != null ? NGUITools.Peek<UIScrollView>(mPanel.gameObject) : null;
        if (mScroll == null) mScroll = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (mScroll == null) return false;
        if (mPanel == null) mPanel = mScroll.panel;
        if (mScroll.movement == UIScrollView.Movement.Horizontal) mHorizontal = true;
        else if (mScroll.movement == UIScrollView.Movement.Vertical) mHorizontal = false;
        else return false;
        return true;
    }

    protected virtual void ResetChildPositions()
    {
        for (int i = 0; i < mChildren.Count; ++i)
        {
            var t = mChildren[i];
            t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
            UpdateItem(t, i);
        }
    }

    public virtual void WrapContent()
    {
        if (mPanel == null || mScroll == null) { if (!CacheScrollView()) return; }
        float extents = itemSize * mChildren.Count * 0.5f;
        var corners = mPanel.worldCorners;
        for (int i = 0; i < 4; ++i) corners[i] = mTrans.InverseTransformPoint(corners[i]);
        var center = Vector3.Lerp(corners[0], corners[2], 0.5f);
        bool allWithinRange = true;
        float ext2 = extents * 2f;
        int axis = mHorizontal ? 0 : 1;     // the same wrap along x or y
        float min = corners[0][axis] - itemSize, max = corners[2][axis] + itemSize;
        for (int i = 0; i < mChildren.Count; ++i)
        {
            var t = mChildren[i];
            float distance = t.localPosition[axis] - center[axis];
            if (distance < -extents || distance > extents)
            {
                var pos = t.localPosition;
                pos[axis] += distance < -extents ? ext2 : -ext2;
                distance = pos[axis] - center[axis];
                int realIndex = Mathf.RoundToInt(pos[axis] / itemSize);
                if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex)) { t.localPosition = pos; UpdateItem(t, i); }
                else allWithinRange = false;
            }
            else if (mFirstTime) UpdateItem(t, i);
            if (cullContent)
            {
                distance += mPanel.clipOffset[axis] - mTrans.localPosition[axis];
                NGUITools.SetActive(t.gameObject, distance > min && distance < max, false);
            }
        }
        mScroll.restrictWithinPanel = !allWithinRange;
        mScroll.InvalidateBounds();
    }

    protected virtual void UpdateItem(Transform item, int index)
    {
        if (onInitializeItem != null)
        {
            int realIndex = (mScroll != null && mScroll.movement == UIScrollView.Movement.Vertical)
                ? Mathf.RoundToInt(item.localPosition.y / itemSize)
                : Mathf.RoundToInt(item.localPosition.x / itemSize);
            onInitializeItem(item.gameObject, index, realIndex);
        }
    }
}

public class UIProgressBar : MonoBehaviour
{
    public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
    public delegate void OnDragFinished();

    public static UIProgressBar current;

    public OnDragFinished onDragFinished;
    [NonSerialized] public Transform thumb;
    [NonSerialized] protected UIWidget mBG;
    [NonSerialized] protected UIWidget mFG;
    [SerializeField] protected float mValue = 1f;
    [SerializeField] protected FillDirection mFill = FillDirection.LeftToRight;
    public int numberOfSteps = 0;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    public UIWidget foregroundWidget { get { return mFG; } set { mFG = value; } }
    public UIWidget backgroundWidget { get { return mBG; } set { mBG = value; } }
    public FillDirection fillDirection { get { return mFill; } set { mFill = value; } }

    public float value
    {
        get
        {
            if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
            return mValue;
        }
        set { Set(value, true); }
    }

    public float alpha
    {
        get { if (mFG != null) return mFG.alpha; if (mBG != null) return mBG.alpha; return 1f; }
        set { if (mFG != null) mFG.alpha = value; if (mBG != null) mBG.alpha = value; }
    }

    protected void Set(float val, bool notify)
    {
        val = Mathf.Clamp01(val);
        if (mValue == val) return;
        float before = value;
        mValue = val;
        if (notify && before != value && current == null && onChange != null)
        {
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
        ForceUpdate();
    }

    protected virtual void Start()
    {
        if (current == null && onChange != null)
        {
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
        ForceUpdate();
    }

    /// <summary>
    /// In this stub only a foreground sprite of the Filled type follows the value, and the thumb,
    /// fillDirection and other foreground widgets are left as they are. NGUI's ForceUpdate also
    /// resizes the foreground along the fill direction and moves the thumb.
    /// </summary>
    public virtual void ForceUpdate()
    {
        if (mFG == null) return;
        var sp = mFG as UIBasicSprite;
        if (sp != null && sp.type == UIBasicSprite.Type.Filled) sp.fillAmount = value;
    }
}

public class UISlider : UIProgressBar
{
    public float sliderValue { get { return value; } set { this.value = value; } }
}

public class UIScrollBar : UISlider
{
    public enum Direction { Horizontal, Vertical, Upgraded }

    [SerializeField] protected float mSize = 1f;

    public float scrollValue { get { return value; } set { this.value = value; } }

    public float barSize
    {
        get { return mSize; }
        set
        {
            float val = Mathf.Clamp01(value);
            if (mSize != val)
            {
                mSize = val;
                if (current == null && onChange != null)
                {
                    current = this;
                    try { EventDelegate.Execute(onChange); }
                    finally { current = null; }
                }
            }
        }
    }
}
