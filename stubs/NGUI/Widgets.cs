// Part of the NGUI replacement (a stand-in for NGUI: no drawing). Rects, widgets, sprites,
// labels, textures, panels, the UI root and atlases: they keep their state (text, sprite names,
// colour, alpha, depth, size, pivot, anchors) in serialized fields and draw nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    [Serializable]
    public class AnchorPoint
    {
        // Not serialized, so placeholders do not grow a "target" child for every widget.
        [NonSerialized] public Transform target;
        public float relative = 0f;
        public int absolute = 0;
        [NonSerialized] public UIRect rect;
        [NonSerialized] public Camera targetCam;

        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }

        public void Set(float relative, float absolute)
        {
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }

        public void Set(Transform target, float relative, float absolute)
        {
            this.target = target;
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }

        public void SetToNearest(float abs0, float abs1, float abs2) { SetToNearest(0f, 0.5f, 1f, abs0, abs1, abs2); }

        public void SetToNearest(float rel0, float rel1, float rel2, float abs0, float abs1, float abs2)
        {
            float a0 = Mathf.Abs(abs0), a1 = Mathf.Abs(abs1), a2 = Mathf.Abs(abs2);
            if (a0 < a1 && a0 < a2) Set(rel0, abs0);
            else if (a1 < a0 && a1 < a2) Set(rel1, abs1);
            else Set(rel2, abs2);
        }
    }

    public enum AnchorUpdate { OnEnable, OnUpdate, OnStart }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint(1f);
    public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

    [NonSerialized] public float finalAlpha = 1f;

    public GameObject cachedGameObject { get { return gameObject; } }
    public Transform cachedTransform { get { return transform; } }
    public Camera anchorCamera { get { return NGUITools.FindCameraForLayer(gameObject.layer); } }

    public bool isFullyAnchored { get { return leftAnchor.target && rightAnchor.target && topAnchor.target && bottomAnchor.target; } }
    public virtual bool isAnchoredHorizontally { get { return leftAnchor.target || rightAnchor.target; } }
    public virtual bool isAnchoredVertically { get { return bottomAnchor.target || topAnchor.target; } }
    public virtual bool canBeAnchored { get { return true; } }
    public bool isAnchored { get { return (leftAnchor.target || rightAnchor.target || topAnchor.target || bottomAnchor.target) && canBeAnchored; } }

    // The nearest UIRect above this one.
    public UIRect parent
    {
        get
        {
            var t = transform.parent;
            return t != null ? NGUITools.FindInParents<UIRect>(t.gameObject) : null;
        }
    }

    public UIRoot root
    {
        get { return NGUITools.FindInParents<UIRoot>(gameObject); }
    }

    public abstract float alpha { get; set; }
    public abstract Vector3[] localCorners { get; }
    public abstract Vector3[] worldCorners { get; }

    public virtual float CalculateFinalAlpha(int frameID)
    {
        var p = parent;
        finalAlpha = (p != null ? p.CalculateFinalAlpha(frameID) : 1f) * alpha;
        return finalAlpha;
    }

    public virtual void Invalidate(bool includeChildren) { }

    public virtual Vector3[] GetSides(Transform relativeTo)
    {
        var c = worldCorners;
        var s = new Vector3[4];
        s[0] = Vector3.Lerp(c[0], c[1], 0.5f);
        s[1] = Vector3.Lerp(c[1], c[2], 0.5f);
        s[2] = Vector3.Lerp(c[2], c[3], 0.5f);
        s[3] = Vector3.Lerp(c[3], c[0], 0.5f);
        if (relativeTo != null) for (int i = 0; i < 4; ++i) s[i] = relativeTo.InverseTransformPoint(s[i]);
        return s;
    }

    /// <summary>
    /// Empty in this stub, so the SetAnchor overloads only store targets and offsets and never move
    /// or resize the rect, whereas NGUI's UpdateAnchors repositions the rect from its anchor
    /// targets.
    /// </summary>
    public void UpdateAnchors() { }
    public void ResetAnchors() { }
    public void ResetAndUpdateAnchors() { ResetAnchors(); UpdateAnchors(); }
    public virtual void ParentHasChanged() { }

    public void SetAnchor(Transform t)
    {
        leftAnchor.target = t; rightAnchor.target = t; topAnchor.target = t; bottomAnchor.target = t;
        leftAnchor.relative = 0f; rightAnchor.relative = 1f; bottomAnchor.relative = 0f; topAnchor.relative = 1f;
        leftAnchor.absolute = 0; rightAnchor.absolute = 0; bottomAnchor.absolute = 0; topAnchor.absolute = 0;
        ResetAndUpdateAnchors();
    }

    public void SetAnchor(GameObject go) { SetAnchor(go != null ? go.transform : null); }

    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        var t = go != null ? go.transform : null;
        leftAnchor.target = t; rightAnchor.target = t; topAnchor.target = t; bottomAnchor.target = t;
        leftAnchor.relative = 0f; rightAnchor.relative = 1f; bottomAnchor.relative = 0f; topAnchor.relative = 1f;
        leftAnchor.absolute = left; rightAnchor.absolute = right; bottomAnchor.absolute = bottom; topAnchor.absolute = top;
        ResetAndUpdateAnchors();
    }

    public void SetAnchor(GameObject go, float left, int leftAbs, float bottom, int bottomAbs, float right, int rightAbs, float top, int topAbs)
    {
        var t = go != null ? go.transform : null;
        leftAnchor.target = t; rightAnchor.target = t; topAnchor.target = t; bottomAnchor.target = t;
        leftAnchor.relative = left; rightAnchor.relative = right; bottomAnchor.relative = bottom; topAnchor.relative = top;
        leftAnchor.absolute = leftAbs; rightAnchor.absolute = rightAbs; bottomAnchor.absolute = bottomAbs; topAnchor.absolute = topAbs;
        ResetAndUpdateAnchors();
    }

    public abstract void SetRect(float x, float y, float width, float height);
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }
    public delegate void OnDimensionsChanged();
    public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, List<Vector3> verts, List<Vector2> uvs, List<Color> cols);
    public delegate bool HitCheck(Vector3 worldPos);

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth = 0;

    public OnDimensionsChanged onChange;
    public OnPostFillCallback onPostFill;
    public HitCheck hitCheck;
    public bool autoResizeBoxCollider = false;
    public bool hideIfOffScreen = false;
    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
    public float aspectRatio = 1f;
    [NonSerialized] public bool fillGeometry = true;

    /// <summary>
    /// The getter searches the parents on every read and assignments are ignored in this stub,
    /// whereas NGUI keeps the panel a widget is given.
    /// </summary>
    public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } set { } }

    public int width
    {
        get { return mWidth; }
        set
        {
            if (value < minWidth) value = minWidth;
            if (mWidth == value) return;
            mWidth = value;
            if (keepAspectRatio == AspectRatioSource.BasedOnWidth) mHeight = Mathf.RoundToInt(mWidth / aspectRatio);
            OnDimensions();
        }
    }

    public int height
    {
        get { return mHeight; }
        set
        {
            if (value < minHeight) value = minHeight;
            if (mHeight == value) return;
            mHeight = value;
            if (keepAspectRatio == AspectRatioSource.BasedOnHeight) mWidth = Mathf.RoundToInt(mHeight * aspectRatio);
            OnDimensions();
        }
    }

    void OnDimensions()
    {
        if (autoResizeBoxCollider) ResizeCollider();
        if (onChange != null) onChange();
        MarkAsChanged();
    }

    public Color color { get { return mColor; } set { if (mColor != value) { mColor = value; MarkAsChanged(); } } }

    public override float alpha
    {
        get { return mColor.a; }
        set { if (mColor.a != value) { mColor.a = value; MarkAsChanged(); } }
    }

    public bool isVisible { get { return enabled && gameObject.activeInHierarchy && finalAlphaNow > 0.001f; } }
    public bool hasVertices { get { return isVisible; } }
    float finalAlphaNow { get { return CalculateFinalAlpha(0); } }

    public Pivot rawPivot { get { return mPivot; } set { mPivot = value; } }

    // Changing the pivot keeps the widget where it is on screen, as NGUI does.
    public Pivot pivot
    {
        get { return mPivot; }
        set
        {
            if (mPivot == value) return;
            var before = worldCorners[0];
            mPivot = value;
            var after = worldCorners[0];
            var t = transform;
            t.position = t.position + (before - after);
        }
    }

    public int depth
    {
        get { return mDepth; }
        set { if (mDepth != value) { mDepth = value; MarkAsChanged(); } }
    }

    public int raycastDepth
    {
        get { var p = panel; return mDepth + (p != null ? p.depth * 1000 : 0); }
    }

    public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

    public override Vector3[] localCorners
    {
        get
        {
            var o = pivotOffset;
            float x0 = -o.x * mWidth, y0 = -o.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
            return new Vector3[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
        }
    }

    public override Vector3[] worldCorners
    {
        get
        {
            var c = localCorners;
            var t = transform;
            for (int i = 0; i < 4; ++i) c[i] = t.TransformPoint(c[i]);
            return c;
        }
    }

    public virtual Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

    public Vector3 localCenter
    {
        get { var c = localCorners; return Vector3.Lerp(c[0], c[2], 0.5f); }
    }

    public Vector3 worldCenter { get { return transform.TransformPoint(localCenter); } }

    public virtual Vector4 drawingDimensions
    {
        get
        {
            var o = pivotOffset;
            float x0 = -o.x * mWidth, y0 = -o.y * mHeight;
            return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
        }
    }

    public virtual Vector4 border { get { return Vector4.zero; } set { } }
    public virtual int minWidth { get { return 2; } }
    public virtual int minHeight { get { return 2; } }
    public virtual Material material { get; set; }
    public virtual Texture mainTexture { get { var m = material; return m != null ? m.mainTexture : null; } set { } }
    public virtual Shader shader { get { var m = material; return m != null ? m.shader : null; } set { } }

    public override void SetRect(float x, float y, float width, float height)
    {
        var po = pivotOffset;
        float fx = Mathf.Lerp(x, x + width, po.x);
        float fy = Mathf.Lerp(y, y + height, po.y);
        int finalWidth = Mathf.FloorToInt(width + 0.5f);
        int finalHeight = Mathf.FloorToInt(height + 0.5f);
        if (po.x == 0.5f) finalWidth = ((finalWidth >> 1) << 1);
        if (po.y == 0.5f) finalHeight = ((finalHeight >> 1) << 1);
        var t = transform;
        var pos = t.localPosition;
        pos.x = Mathf.Floor(fx + 0.5f);
        pos.y = Mathf.Floor(fy + 0.5f);
        if (finalWidth < minWidth) finalWidth = minWidth;
        if (finalHeight < minHeight) finalHeight = minHeight;
        t.localPosition = pos;
        this.width = finalWidth;
        this.height = finalHeight;
    }

    public void SetDimensions(int w, int h)
    {
        if (mWidth == w && mHeight == h) return;
        mWidth = w; mHeight = h;
        OnDimensions();
    }

    public void ResizeCollider()
    {
        var c = drawingDimensions;
        var box = GetComponent<BoxCollider>();
        if (box != null)
        {
            box.center = new Vector3((c.x + c.z) * 0.5f, (c.y + c.w) * 0.5f, box.center.z);
            box.size = new Vector3(c.z - c.x, c.w - c.y, box.size.z);
            return;
        }
        var box2 = GetComponent<BoxCollider2D>();
        if (box2 != null)
        {
            box2.offset = new Vector2((c.x + c.z) * 0.5f, (c.y + c.w) * 0.5f);
            box2.size = new Vector2(c.z - c.x, c.w - c.y);
        }
    }

    public virtual void MakePixelPerfect()
    {
        var t = transform;
        var pos = t.localPosition;
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        pos.z = Mathf.Round(pos.z);
        t.localPosition = pos;
    }

    public Bounds CalculateBounds() { return CalculateBounds(null); }

    public Bounds CalculateBounds(Transform relativeParent)
    {
        var c = relativeParent == null ? localCorners : worldCorners;
        if (relativeParent != null) for (int i = 0; i < 4; ++i) c[i] = relativeParent.InverseTransformPoint(c[i]);
        var b = new Bounds(c[0], Vector3.zero);
        for (int i = 1; i < 4; ++i) b.Encapsulate(c[i]);
        return b;
    }

    /// <summary>
    /// Empty in this stub, since nothing is drawn, whereas NGUI's MarkAsChanged flags the widget so
    /// that its panel rebuilds the geometry.
    /// </summary>
    public virtual void MarkAsChanged() { }
    public void SetDirty() { MarkAsChanged(); }
    public override void Invalidate(bool includeChildren) { }
    public void CheckLayer() { }
    public void RemoveFromPanel() { }
    /// <summary>
    /// Creates nothing in this stub: it gives null when no UIPanel is above the widget, whereas
    /// NGUI creates a panel when none is found.
    /// </summary>
    public UIPanel CreatePanel() { return panel; }
    public virtual void Update() { }

    public static int FullCompareFunc(UIWidget left, UIWidget right)
    {
        int val = UIPanel.CompareFunc(left.panel, right.panel);
        return (val == 0) ? PanelCompareFunc(left, right) : val;
    }

    public static int PanelCompareFunc(UIWidget left, UIWidget right)
    {
        if (left.mDepth < right.mDepth) return -1;
        if (left.mDepth > right.mDepth) return 1;
        return 0;
    }
}

public abstract class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
    public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
    public enum AdvancedType { Invisible, Sliced, Tiled }
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    [SerializeField] protected Type mType = Type.Simple;
    [SerializeField] protected FillDirection mFillDirection = FillDirection.Radial360;
    [SerializeField] protected float mFillAmount = 1.0f;
    [SerializeField] protected bool mInvert = false;
    [SerializeField] protected Flip mFlip = Flip.Nothing;
    [SerializeField] protected bool mApplyGradient = false;
    [SerializeField] protected Color mGradientTop = Color.white;
    [SerializeField] protected Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);

    public AdvancedType centerType = AdvancedType.Sliced;
    public AdvancedType leftType = AdvancedType.Sliced;
    public AdvancedType rightType = AdvancedType.Sliced;
    public AdvancedType bottomType = AdvancedType.Sliced;
    public AdvancedType topType = AdvancedType.Sliced;

    public virtual Type type { get { return mType; } set { mType = value; } }
    public Flip flip { get { return mFlip; } set { mFlip = value; } }
    public FillDirection fillDirection { get { return mFillDirection; } set { mFillDirection = value; } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
    public bool invert { get { return mInvert; } set { mInvert = value; } }
    public bool applyGradient { get { return mApplyGradient; } set { mApplyGradient = value; } }
    public Color gradientTop { get { return mGradientTop; } set { mGradientTop = value; } }
    public Color gradientBottom { get { return mGradientBottom; } set { mGradientBottom = value; } }
    public virtual float pixelSize { get { return 1f; } }
}

[Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int x = 0, y = 0, width = 0, height = 0;
    public int borderLeft = 0, borderRight = 0, borderTop = 0, borderBottom = 0;
    public int paddingLeft = 0, paddingRight = 0, paddingTop = 0, paddingBottom = 0;

    public bool hasBorder { get { return (borderLeft | borderRight | borderTop | borderBottom) != 0; } }
    public bool hasPadding { get { return (paddingLeft | paddingRight | paddingTop | paddingBottom) != 0; } }

    public void SetRect(int x, int y, int width, int height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    public void SetPadding(int left, int bottom, int right, int top) { paddingLeft = left; paddingBottom = bottom; paddingRight = right; paddingTop = top; }
    public void SetBorder(int left, int bottom, int right, int top) { borderLeft = left; borderBottom = bottom; borderRight = right; borderTop = top; }

    public void CopyFrom(UISpriteData sd)
    {
        name = sd.name; x = sd.x; y = sd.y; width = sd.width; height = sd.height;
        borderLeft = sd.borderLeft; borderRight = sd.borderRight; borderTop = sd.borderTop; borderBottom = sd.borderBottom;
        paddingLeft = sd.paddingLeft; paddingRight = sd.paddingRight; paddingTop = sd.paddingTop; paddingBottom = sd.paddingBottom;
    }
}

// An atlas: a named list of sprite rectangles. Placeholders start empty.
public class UIAtlas : MonoBehaviour
{
    [SerializeField] Material material;
    [SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();
    [SerializeField] float mPixelSize = 1f;
    [NonSerialized] UIAtlas mReplacement;

    public Material spriteMaterial { get { return mReplacement != null ? mReplacement.spriteMaterial : material; } set { material = value; } }
    public List<UISpriteData> spriteList { get { return mReplacement != null ? mReplacement.spriteList : mSprites; } set { mSprites = value; } }
    public Texture texture { get { var m = spriteMaterial; return m != null ? m.mainTexture : null; } }
    public float pixelSize { get { return mPixelSize; } set { mPixelSize = value; } }
    public UIAtlas replacement { get { return mReplacement; } set { mReplacement = value != this ? value : null; } }

    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        foreach (var s in spriteList) if (s != null && s.name == name) return s;
        return null;
    }

    public List<string> GetListOfSprites()
    {
        var list = new List<string>();
        foreach (var s in spriteList) if (s != null && !string.IsNullOrEmpty(s.name)) list.Add(s.name);
        return list;
    }

    public List<string> GetListOfSprites(string match)
    {
        var list = new List<string>();
        foreach (var n in GetListOfSprites()) if (string.IsNullOrEmpty(match) || n.IndexOf(match, StringComparison.OrdinalIgnoreCase) >= 0) list.Add(n);
        return list;
    }

    /// <summary>
    /// Empty in this stub, whereas NGUI marks the sprites that use this atlas as changed.
    /// </summary>
    public void MarkAsChanged() { }
}

public class UISprite : UIBasicSprite
{
    [NonSerialized] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;
    [SerializeField] bool mFillCenter = true;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { if (mAtlas != value) { mAtlas = value; MarkAsChanged(); } }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { if (mSpriteName != value) { mSpriteName = value; MarkAsChanged(); } }
    }

    public bool isValid { get { return GetAtlasSprite() != null; } }
    public bool fillCenter { get { return mFillCenter; } set { mFillCenter = value; } }
    public override Material material { get { return mAtlas != null ? mAtlas.spriteMaterial : null; } set { } }
    public override float pixelSize { get { return mAtlas != null ? mAtlas.pixelSize : 1f; } }

    // The atlas's entry for spriteName; with no entry (placeholder atlases are empty) a sprite
    // data of the widget's own size, so the callers that size a widget from it keep it as it is.
    public UISpriteData GetAtlasSprite()
    {
        if (string.IsNullOrEmpty(mSpriteName)) return null;
        var sd = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
        if (sd != null) return sd;
        sd = new UISpriteData();
        sd.name = mSpriteName;
        sd.width = mWidth;
        sd.height = mHeight;
        return sd;
    }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mType == Type.Tiled) return;
        var sd = GetAtlasSprite();
        if (sd == null) return;
        if (mType == Type.Simple || mType == Type.Filled || !sd.hasBorder)
        {
            int x = Mathf.RoundToInt(pixelSize * (sd.width + sd.paddingLeft + sd.paddingRight));
            int y = Mathf.RoundToInt(pixelSize * (sd.height + sd.paddingTop + sd.paddingBottom));
            if ((x & 1) == 1) ++x;
            if ((y & 1) == 1) ++y;
            width = x;
            height = y;
        }
    }
}

public class UI2DSprite : UIBasicSprite
{
    [SerializeField] Sprite mSprite;
    [SerializeField] Material mMat;
    [SerializeField] Shader mShader;
    [SerializeField] Vector4 mBorder = Vector4.zero;
    [SerializeField] bool mFixedAspect = false;
    [SerializeField] float mPixelSize = 1f;

    public Sprite nextSprite;

    public Sprite sprite2D
    {
        get { return mSprite; }
        set { if (mSprite != value) { mSprite = value; nextSprite = null; MarkAsChanged(); } }
    }

    public override Material material { get { return mMat; } set { mMat = value; } }
    public override Shader shader { get { return mShader; } set { mShader = value; } }
    public override Texture mainTexture
    {
        get { if (mSprite != null) return mSprite.texture; return mMat != null ? mMat.mainTexture : null; }
        set { }
    }
    public bool fixedAspect { get { return mFixedAspect; } set { mFixedAspect = value; } }
    public override Vector4 border { get { return mBorder; } set { mBorder = value; } }
    public override float pixelSize { get { return mPixelSize; } }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mType == Type.Tiled || mSprite == null) return;
        var r = mSprite.rect;
        int w = Mathf.RoundToInt(r.width * pixelSize);
        int h = Mathf.RoundToInt(r.height * pixelSize);
        if ((w & 1) == 1) ++w;
        if ((h & 1) == 1) ++h;
        width = w;
        height = h;
    }
}

public class UITexture : UIBasicSprite
{
    [SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
    [SerializeField] Texture mTexture;
    [SerializeField] Material mMat;
    [SerializeField] Shader mShader;
    [SerializeField] Vector4 mBorder = Vector4.zero;
    [SerializeField] bool mFixedAspect = false;

    public override Texture mainTexture
    {
        get { if (mTexture != null) return mTexture; return mMat != null ? mMat.mainTexture : null; }
        set { if (mTexture != value) { mTexture = value; MarkAsChanged(); } }
    }

    public override Material material { get { return mMat; } set { mMat = value; } }
    public override Shader shader { get { return mShader; } set { mShader = value; } }
    public override Vector4 border { get { return mBorder; } set { mBorder = value; } }
    public Rect uvRect { get { return mRect; } set { mRect = value; } }
    public bool fixedAspect { get { return mFixedAspect; } set { mFixedAspect = value; } }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mType == Type.Tiled) return;
        var tex = mainTexture;
        if (tex == null) return;
        int w = Mathf.RoundToInt(tex.width * mRect.width);
        int h = Mathf.RoundToInt(tex.height * mRect.height);
        if ((w & 1) == 1) ++w;
        if ((h & 1) == 1) ++h;
        width = w;
        height = h;
    }
}

// A font asset: only names and sizes are kept.
public class UIFont : MonoBehaviour
{
    [SerializeField] Material mMat;
    [SerializeField] int mDefaultSize = 16;
    [SerializeField] Font mDynamicFont;
    public Material material { get { return mMat; } set { mMat = value; } }
    public int defaultSize { get { return mDefaultSize; } set { mDefaultSize = value; } }
    public Font dynamicFont { get { return mDynamicFont; } set { mDynamicFont = value; } }
    public bool isDynamic { get { return mDynamicFont != null; } }
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline, Outline8 }
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
    public enum Crispness { Never, OnDesktop, Always }
    public enum Modifier { None, ToUppercase, ToLowercase, Custom = 255 }

    [SerializeField] protected string mText = "";
    [SerializeField] protected int mFontSize = 16;
    [SerializeField] protected FontStyle mFontStyle = FontStyle.Normal;
    [SerializeField] protected NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
    [SerializeField] protected bool mEncoding = true;
    [SerializeField] protected int mMaxLineCount = 0;
    [SerializeField] protected Effect mEffectStyle = Effect.None;
    [SerializeField] protected Color mEffectColor = Color.black;
    [SerializeField] protected NGUIText.SymbolStyle mSymbols = NGUIText.SymbolStyle.Normal;
    [SerializeField] protected Vector2 mEffectDistance = Vector2.one;
    [SerializeField] protected Overflow mOverflow = Overflow.ShrinkContent;
    [SerializeField] protected bool mApplyGradient = false;
    [SerializeField] protected Color mGradientTop = Color.white;
    [SerializeField] protected Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);
    [SerializeField] protected int mSpacingX = 0;
    [SerializeField] protected int mSpacingY = 0;
    [SerializeField] protected bool mUseFloatSpacing = false;
    [SerializeField] protected float mFloatSpacingX = 0;
    [SerializeField] protected float mFloatSpacingY = 0;
    [SerializeField] protected bool mOverflowEllipsis = false;
    [SerializeField] protected Font mTrueTypeFont;
    [NonSerialized] protected UIFont mFont;
    [SerializeField] protected Modifier mModifier = Modifier.None;

    public Crispness keepCrispWhenShrunk = Crispness.OnDesktop;

    public string text
    {
        get { return mText; }
        set
        {
            if (value == null) value = "";
            if (mText == value) return;
            mText = value;
            MarkAsChanged();
        }
    }

    public int fontSize { get { return mFontSize; } set { mFontSize = Mathf.Clamp(value, 0, 256); MarkAsChanged(); } }
    public int defaultFontSize { get { return mFont != null ? mFont.defaultSize : mFontSize; } }
    public FontStyle fontStyle { get { return mFontStyle; } set { mFontStyle = value; } }
    public NGUIText.Alignment alignment { get { return mAlignment; } set { mAlignment = value; } }
    public bool supportEncoding { get { return mEncoding; } set { mEncoding = value; } }
    public NGUIText.SymbolStyle symbolStyle { get { return mSymbols; } set { mSymbols = value; } }
    public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; MarkAsChanged(); } }
    public bool overflowEllipsis { get { return mOverflowEllipsis; } set { mOverflowEllipsis = value; } }
    public int maxLineCount { get { return mMaxLineCount; } set { mMaxLineCount = Mathf.Max(value, 0); MarkAsChanged(); } }
    public bool multiLine { get { return mMaxLineCount != 1; } set { mMaxLineCount = value ? 0 : 1; } }
    public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; } }
    public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
    public Vector2 effectDistance { get { return mEffectDistance; } set { mEffectDistance = value; } }
    public bool applyGradient { get { return mApplyGradient; } set { mApplyGradient = value; } }
    public Color gradientTop { get { return mGradientTop; } set { mGradientTop = value; } }
    public Color gradientBottom { get { return mGradientBottom; } set { mGradientBottom = value; } }
    public int spacingX { get { return mSpacingX; } set { mSpacingX = value; } }
    public int spacingY { get { return mSpacingY; } set { mSpacingY = value; } }
    public bool useFloatSpacing { get { return mUseFloatSpacing; } set { mUseFloatSpacing = value; } }
    public float floatSpacingX { get { return mFloatSpacingX; } set { mFloatSpacingX = value; } }
    public float floatSpacingY { get { return mFloatSpacingY; } set { mFloatSpacingY = value; } }
    public Font trueTypeFont { get { return mTrueTypeFont; } set { mTrueTypeFont = value; } }
    public UIFont bitmapFont { get { return mFont; } set { mFont = value; } }
    public UnityEngine.Object ambigiousFont { get { return (UnityEngine.Object)mFont ?? mTrueTypeFont; } set { mFont = value as UIFont; mTrueTypeFont = value as Font; } }
    public Modifier modifier { get { return mModifier; } set { mModifier = value; } }
    public bool isAnchoredLeft { get { return leftAnchor.target != null; } }

    // The text with [..] markup removed and the modifier applied; no wrapping is done here.
    public string processedText
    {
        get
        {
            var s = mEncoding ? NGUIText.StripSymbols(mText) : mText;
            if (mModifier == Modifier.ToUppercase) s = s.ToUpper();
            else if (mModifier == Modifier.ToLowercase) s = s.ToLower();
            return s;
        }
    }

    // The text broken into lines: at line breaks and, unless the label grows freely, where the next
    // glyph would pass its width; every glyph is fontSize wide since no font is drawn.
    List<string> WrappedLines()
    {
        var lines = new List<string>();
        string s = processedText;
        if (s.Length == 0) return lines;
        int perLine = mOverflow == Overflow.ResizeFreely ? int.MaxValue : Math.Max(1, (mWidth + mSpacingX) / Math.Max(1, mFontSize + mSpacingX));
        foreach (var l in s.Split('\n'))
            for (int i = 0; i == 0 || i < l.Length; i += perLine) lines.Add(l.Substring(i, Math.Min(perLine, l.Length - i)));
        return lines;
    }

    // The size of the laid-out text, at most maxLineCount lines.
    public Vector2 printedSize
    {
        get
        {
            var lines = WrappedLines();
            int longest = 0;
            foreach (var l in lines) longest = Math.Max(longest, l.Length);
            int n = lines.Count;
            if (mMaxLineCount > 0 && n > mMaxLineCount) n = mMaxLineCount;
            return new Vector2(longest * (mFontSize + mSpacingX) - (longest > 0 ? mSpacingX : 0), n > 0 ? n * mFontSize + (n - 1) * mSpacingY : 0);
        }
    }

    // As NGUI does on a change: a ResizeHeight label takes the printed height, a ResizeFreely one both sizes.
    public override void MarkAsChanged()
    {
        base.MarkAsChanged();
        if (mOverflow != Overflow.ResizeHeight && mOverflow != Overflow.ResizeFreely) return;
        Vector2 size = printedSize;
        if (mOverflow == Overflow.ResizeFreely) mWidth = Math.Max(minWidth, Mathf.CeilToInt(size.x));
        mHeight = Math.Max(minHeight, Mathf.CeilToInt(size.y));
    }

    /// <summary>
    /// These three are empty in this stub; in NGUI, ProcessText wraps the text and measures it, and
    /// AssumeNaturalSize resizes the label to fit its printed text.
    /// </summary>
    public void ProcessText() { }
    public void UpdateNGUIText() { }
    public void AssumeNaturalSize() { }

}

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping { None = 0, TextureMask = 1, SoftClip = 3, ConstrainButDontClip = 4 }
}

public class UIPanel : UIRect
{
    public enum RenderQueue { Automatic, StartAt, Explicit }
    public delegate void OnGeometryUpdated();
    public delegate void OnClippingMoved(UIPanel panel);

    public static List<UIPanel> list = new List<UIPanel>();

    public OnGeometryUpdated onGeometryUpdated;
    public OnClippingMoved onClipMove;
    public bool showInPanelTool = true;
    public bool generateNormals = false;
    public bool widgetsAreStatic = false;
    public bool cullWhileDragging = true;
    public bool alwaysOnScreen = false;
    public bool anchorOffset = false;
    public bool softBorderPadding = true;
    public RenderQueue renderQueue = RenderQueue.Automatic;
    public int startingRenderQueue = 3000;
    [NonSerialized] public List<UIWidget> widgets = new List<UIWidget>();

    [SerializeField] float mAlpha = 1f;
    [SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
    [SerializeField] int mDepth = 0;
    [SerializeField] int mSortingOrder = 0;
    [SerializeField] string mSortingLayerName;
    [SerializeField] Vector2 mClipOffset = Vector2.zero;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public int depth
    {
        get { return mDepth; }
        set { if (mDepth != value) { mDepth = value; list.Sort(CompareFunc); } }
    }

    public int sortingOrder { get { return mSortingOrder; } set { mSortingOrder = value; } }
    public string sortingLayerName { get { return mSortingLayerName; } set { mSortingLayerName = value; } }
    public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }
    public bool hasClipping { get { return mClipping == UIDrawCall.Clipping.SoftClip || mClipping == UIDrawCall.Clipping.TextureMask; } }
    /// <summary>
    /// Only this panel's own clipping is checked in this stub, whereas NGUI also counts the
    /// clipping panels above this one.
    /// </summary>
    public bool hasCumulativeClipping { get { return hasClipping; } }
    public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }
    public float width { get { return GetViewSize().x; } }
    public float height { get { return GetViewSize().y; } }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set
        {
            if (Mathf.Abs(mClipOffset.x - value.x) > 0.001f || Mathf.Abs(mClipOffset.y - value.y) > 0.001f)
            {
                mClipOffset = value;
                if (onClipMove != null) onClipMove(this);
            }
        }
    }

    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set
        {
            if (mClipRange != value)
            {
                mClipRange = value;
                if (onClipMove != null) onClipMove(this);
            }
        }
    }

    public Vector4 finalClipRegion
    {
        get
        {
            var size = GetViewSize();
            if (mClipping != UIDrawCall.Clipping.None)
                return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, size.x, size.y);
            return new Vector4(0f, 0f, size.x, size.y);
        }
    }

    public Vector2 GetViewSize()
    {
        if (mClipping != UIDrawCall.Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
        var root = this.root;
        float h = root != null ? root.activeHeight : Screen.height;
        float w = Screen.height > 0 ? h * Screen.width / Screen.height : h;
        return new Vector2(w, h);
    }

    public override Vector3[] localCorners
    {
        get
        {
            var r = finalClipRegion;
            float x0 = r.x - 0.5f * r.z, y0 = r.y - 0.5f * r.w, x1 = x0 + r.z, y1 = y0 + r.w;
            return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        }
    }

    public override Vector3[] worldCorners
    {
        get
        {
            var c = localCorners;
            var t = transform;
            for (int i = 0; i < 4; ++i) c[i] = t.TransformPoint(c[i]);
            return c;
        }
    }

    public override void SetRect(float x, float y, float width, float height)
    {
        int w = Mathf.FloorToInt(width + 0.5f), h = Mathf.FloorToInt(height + 0.5f);
        w = ((w >> 1) << 1); h = ((h >> 1) << 1);
        var t = transform;
        var pos = t.localPosition;
        pos.x = Mathf.Floor(x + 0.5f);
        pos.y = Mathf.Floor(y + 0.5f);
        if (w < 2) w = 2;
        if (h < 2) h = 2;
        baseClipRegion = new Vector4(pos.x, pos.y, w, h);
        if (isAnchored) { t = t.parent; if (t) pos = t.localPosition; }
    }

    public static int CompareFunc(UIPanel a, UIPanel b)
    {
        if (a == b) return 0;
        if (a == null) return -1;
        if (b == null) return 1;
        if (a.mDepth < b.mDepth) return -1;
        if (a.mDepth > b.mDepth) return 1;
        return a.GetInstanceID() < b.GetInstanceID() ? -1 : 1;
    }

    /// <summary>
    /// Every point counts as visible in this stub, whereas NGUI tests the point against the clip
    /// region when the panel clips. The widget overload only checks activeInHierarchy, whereas NGUI
    /// checks the widget's corners against the clip region.
    /// </summary>
    public bool IsVisible(Vector3 worldPos) { return true; }
    public bool IsVisible(UIWidget w) { return w != null && w.gameObject.activeInHierarchy; }
    public bool Affects(UIWidget w) { return w != null && w.panel == this; }

    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        var cr = finalClipRegion;
        float offsetX = cr.z * 0.5f, offsetY = cr.w * 0.5f;
        var minRect = new Vector2(min.x, min.y);
        var maxRect = new Vector2(max.x, max.y);
        var minArea = new Vector2(cr.x - offsetX, cr.y - offsetY);
        var maxArea = new Vector2(cr.x + offsetX, cr.y + offsetY);
        if (softBorderPadding && mClipping == UIDrawCall.Clipping.SoftClip)
        {
            minArea.x += mClipSoftness.x; minArea.y += mClipSoftness.y;
            maxArea.x -= mClipSoftness.x; maxArea.y -= mClipSoftness.y;
        }
        return NGUIMath.ConstrainRect(minRect, maxRect, minArea, maxArea);
    }

    public bool ConstrainTargetToBounds(Transform target, ref Bounds targetBounds, bool immediate)
    {
        var min = targetBounds.min;
        var max = targetBounds.max;
        var offset = CalculateConstrainOffset(min, max);
        if (offset.sqrMagnitude > 0f)
        {
            target.localPosition = target.localPosition + offset;
            targetBounds.center = targetBounds.center + offset;
            return true;
        }
        return false;
    }

    public bool ConstrainTargetToBounds(Transform target, bool immediate)
    {
        var bounds = NGUIMath.CalculateRelativeWidgetBounds(transform, target);
        return ConstrainTargetToBounds(target, ref bounds, immediate);
    }

    /// <summary>
    /// These are empty in this stub, whereas NGUI rebuilds the panel's draw calls and its widget
    /// list; AddWidget and RemoveWidget leave the widgets list untouched here.
    /// </summary>
    public void Refresh() { }
    public void RebuildAllDrawCalls() { }
    public void SetDirty() { }
    public void SortWidgets() { }
    public void AddWidget(UIWidget w) { }
    public void RemoveWidget(UIWidget w) { }

    public static void RefreshAll() { }

    public static UIPanel Find(Transform trans) { return Find(trans, false, -1); }
    public static UIPanel Find(Transform trans, bool createIfMissing) { return Find(trans, createIfMissing, -1); }

    public static UIPanel Find(Transform trans, bool createIfMissing, int layer)
    {
        var p = trans != null ? NGUITools.FindInParents<UIPanel>(trans.gameObject) : null;
        if (p == null && createIfMissing && trans != null) p = trans.gameObject.AddComponent<UIPanel>();
        return p;
    }

    protected virtual void OnEnable() { if (!list.Contains(this)) { list.Add(this); list.Sort(CompareFunc); } }
    protected virtual void OnDisable() { list.Remove(this); }
}

public class UIRoot : MonoBehaviour
{
    public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }
    public enum Constraint { Fit, Fill, FitWidth, FitHeight }

    public static List<UIRoot> list = new List<UIRoot>();

    public Scaling scalingStyle = Scaling.Constrained;
    public int manualWidth = 1280;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;
    public bool fitWidth = false;
    public bool fitHeight = true;
    public bool adjustByDPI = false;
    public bool shrinkPortraitUI = false;

    public Constraint constraint
    {
        get
        {
            if (fitWidth) return fitHeight ? Constraint.Fit : Constraint.FitWidth;
            return fitHeight ? Constraint.FitHeight : Constraint.Fill;
        }
    }

    public Scaling activeScaling
    {
        // This stub always treats ConstrainedOnMobiles as Constrained, whereas NGUI treats it as
        // Flexible on non-mobile platforms.
        get { return scalingStyle == Scaling.ConstrainedOnMobiles ? Scaling.Constrained : scalingStyle; }
    }

    public int activeHeight
    {
        get
        {
            // In this stub the Flexible height is only the clamped screen height: adjustByDPI and
            // shrinkPortraitUI are never read here, whereas NGUI applies both of them to this
            // height.
            if (activeScaling == Scaling.Flexible)
            {
                int h = Screen.height;
                if (h < minimumHeight) return minimumHeight;
                if (h > maximumHeight) return maximumHeight;
                return h;
            }
            var cons = constraint;
            if (cons == Constraint.FitHeight) return manualHeight;
            float sw = Screen.width, sh = Screen.height;
            if (sw <= 0 || sh <= 0) return manualHeight;
            float aspect = sw / sh;
            float initialAspect = (float)manualWidth / manualHeight;
            switch (cons)
            {
                case Constraint.FitWidth: return Mathf.RoundToInt(manualWidth / aspect);
                case Constraint.Fit: return (initialAspect > aspect) ? Mathf.RoundToInt(manualWidth / aspect) : manualHeight;
                case Constraint.Fill: return (initialAspect < aspect) ? Mathf.RoundToInt(manualWidth / aspect) : manualHeight;
            }
            return manualHeight;
        }
    }

    public float pixelSizeAdjustment
    {
        get { int h = Screen.height; return h > 0 ? (float)activeHeight / h : 1f; }
    }

    public static float GetPixelSizeAdjustment(GameObject go)
    {
        var root = NGUITools.FindInParents<UIRoot>(go);
        return root != null ? root.pixelSizeAdjustment : 1f;
    }

    public float GetPixelSizeAdjustment(int height)
    {
        return height > 0 ? (float)activeHeight / height : 1f;
    }

    /// <summary>
    /// Empty in this stub, so the root's transform is never scaled, whereas NGUI's UpdateScale
    /// scales the root so that activeHeight units span the screen height.
    /// </summary>
    public void UpdateScale(bool updateAnchors = true) { }

    protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDisable() { list.Remove(this); }
}

// Frame-based sprite animation: steps spriteName through the atlas sprites named namePrefix*.
public class UISpriteAnimation : MonoBehaviour
{
    [SerializeField] protected int mFPS = 30;
    [SerializeField] protected string mPrefix = "";
    [SerializeField] protected bool mLoop = true;
    [SerializeField] protected bool mSnap = true;

    protected UISprite mSprite;
    protected float mDelta = 0f;
    protected int mIndex = 0;
    protected bool mActive = true;
    protected List<string> mSpriteNames = new List<string>();

    public int frames { get { return mSpriteNames.Count; } }
    public int framesPerSecond { get { return mFPS; } set { mFPS = value; } }
    public string namePrefix { get { return mPrefix; } set { if (mPrefix != value) { mPrefix = value; RebuildSpriteList(); } } }
    public bool loop { get { return mLoop; } set { mLoop = value; } }
    public bool isPlaying { get { return mActive; } }

    protected virtual void Start() { RebuildSpriteList(); }

    protected virtual void Update()
    {
        if (!mActive || mSpriteNames.Count <= 1 || mFPS <= 0) return;
        mDelta += Time.deltaTime;
        float rate = 1f / mFPS;
        while (rate < mDelta)
        {
            mDelta = (rate > 0f) ? mDelta - rate : 0f;
            if (++mIndex >= mSpriteNames.Count)
            {
                mIndex = 0;
                mActive = mLoop;
            }
            if (mActive && mSprite != null) mSprite.spriteName = mSpriteNames[mIndex];
        }
    }

    public void RebuildSpriteList()
    {
        if (mSprite == null) mSprite = GetComponent<UISprite>();
        mSpriteNames.Clear();
        if (mSprite != null && mSprite.atlas != null)
        {
            foreach (var sd in mSprite.atlas.spriteList)
                if (string.IsNullOrEmpty(mPrefix) || sd.name.StartsWith(mPrefix)) mSpriteNames.Add(sd.name);
            mSpriteNames.Sort();
        }
    }

    public void Play() { mActive = true; }
    public void Pause() { mActive = false; }

    public void ResetToBeginning()
    {
        mActive = true;
        mIndex = 0;
        if (mSprite != null && mSpriteNames.Count > 0) mSprite.spriteName = mSpriteNames[mIndex];
    }
}
