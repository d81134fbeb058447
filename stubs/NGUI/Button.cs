// Part of the NGUI replacement (a stand-in for NGUI: no drawing). Buttons and event receivers:
// UIButtonColor/UIButton (state, sprites, isEnabled, onClick), UIPlaySound (plays nothing),
// UIEventListener and UIEventTrigger.
// Clicks and presses reach them through UITap.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    [NonSerialized] public GameObject tweenTarget;
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    public float duration = 0.2f;

    [NonSerialized] protected Color mStartingColor;
    [NonSerialized] protected Color mDefaultColor;
    [NonSerialized] protected bool mInitDone = false;
    [NonSerialized] protected UIWidget mWidget;
    [SerializeField] protected State mState = State.Normal;
    [SerializeField] bool mHasDefaultColor;
    [SerializeField] Color mSavedDefaultColor = Color.white;

    public State state { get { return mState; } set { SetState(value, false); } }

    public Color defaultColor
    {
        get
        {
            if (!mInitDone) OnInit();
            return mDefaultColor;
        }
        set
        {
            if (!mInitDone) OnInit();
            mDefaultColor = value;
            mSavedDefaultColor = value;
            mHasDefaultColor = true;
            if (mState == State.Normal) UpdateColor(true);
        }
    }

    public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

    public void ResetDefaultColor() { defaultColor = mStartingColor; }
    public void CacheDefaultColor() { if (!mInitDone) OnInit(); }

    protected GameObject target { get { return tweenTarget != null ? tweenTarget : gameObject; } }

    protected virtual void OnInit()
    {
        mInitDone = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        mWidget = NGUITools.Peek<UIWidget>(tweenTarget);
        // With no widget on the target the default color is white; NGUI's reads a renderer's
        // material color or a light's color instead, and with neither of them leaves the init
        // undone.
        if (mWidget != null) mDefaultColor = mWidget.color;
        else mDefaultColor = Color.white;
        if (mHasDefaultColor) mDefaultColor = mSavedDefaultColor;
        mStartingColor = mDefaultColor;
    }

    protected UIWidget widget
    {
        get
        {
            if (!mInitDone) OnInit();
            if (mWidget == null) mWidget = NGUITools.Peek<UIWidget>(target);
            return mWidget;
        }
    }

    public virtual void SetState(State state, bool instant)
    {
        if (!mInitDone) { mInitDone = true; OnInit(); }
        if (mState != state)
        {
            mState = state;
            UpdateColor(instant);
        }
    }

    public void UpdateColor(bool instant)
    {
        var w = widget;
        if (w == null) return;
        Color c;
        switch (mState)
        {
            case State.Hover: c = hover; break;
            case State.Pressed: c = pressed; break;
            case State.Disabled: c = disabledColor; break;
            default: c = mDefaultColor; break;
        }
        // The color is set at once, whatever instant says, and duration is never read; NGUI's
        // tweens the target to this color over duration unless instant is set.
        w.color = c;
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public bool dragHighlight = false;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;
    public Sprite hoverSprite2D;
    public Sprite pressedSprite2D;
    public Sprite disabledSprite2D;
    public bool pixelSnap = false;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    [SerializeField] bool mIsEnabled = true;
    [SerializeField] string mNormalSprite;
    [SerializeField] Sprite mNormalSprite2D;
    [SerializeField] bool mNormalSpriteSet;
    [SerializeField] bool mNormalSprite2DSet;

    // A flag that blocks clicks (UITap checks it); it also switches the object's collider as NGUI does.
    public override bool isEnabled
    {
        // Gives back only the stored flag; NGUI's getter reads the component's enabled state and
        // the collider's instead, so switching either of those elsewhere changes it there but not
        // here.
        get { return mIsEnabled; }
        set
        {
            if (mIsEnabled == value) return;
            mIsEnabled = value;
            var col = NGUITools.Peek<Collider>(gameObject);
            if (col != null) col.enabled = value;
            else
            {
                var col2 = NGUITools.Peek<Collider2D>(gameObject);
                if (col2 != null) col2.enabled = value;
            }
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    public string normalSprite
    {
        get
        {
            if (!mNormalSpriteSet) { var s = NGUITools.Peek<UISprite>(target); if (s != null) return s.spriteName; }
            return mNormalSprite;
        }
        set
        {
            mNormalSprite = value;
            mNormalSpriteSet = true;
            if (mState == State.Normal) SetSprite(value);
        }
    }

    public Sprite normalSprite2D
    {
        get
        {
            if (!mNormalSprite2DSet) { var s = NGUITools.Peek<UI2DSprite>(target); if (s != null) return s.sprite2D; }
            return mNormalSprite2D;
        }
        set
        {
            mNormalSprite2D = value;
            mNormalSprite2DSet = true;
            if (mState == State.Normal) SetSprite(value);
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
    }

    public override void SetState(State state, bool immediate)
    {
        // The normal sprite is what the widget shows before the first change of state.
        if (!mNormalSpriteSet) { var s0 = NGUITools.Peek<UISprite>(target); if (s0 != null && !string.IsNullOrEmpty(s0.spriteName)) { mNormalSprite = s0.spriteName; mNormalSpriteSet = true; } }
        if (!mNormalSprite2DSet) { var s1 = NGUITools.Peek<UI2DSprite>(target); if (s1 != null && s1.sprite2D != null) { mNormalSprite2D = s1.sprite2D; mNormalSprite2DSet = true; } }
        base.SetState(state, immediate);
        if (NGUITools.Peek<UISprite>(target) != null)
        {
            switch (state)
            {
                case State.Normal: if (mNormalSpriteSet) SetSprite(mNormalSprite); break;
                case State.Hover: SetSprite(string.IsNullOrEmpty(hoverSprite) ? normalSprite : hoverSprite); break;
                case State.Pressed: SetSprite(string.IsNullOrEmpty(pressedSprite) ? normalSprite : pressedSprite); break;
                case State.Disabled: SetSprite(string.IsNullOrEmpty(disabledSprite) ? normalSprite : disabledSprite); break;
            }
        }
        else if (NGUITools.Peek<UI2DSprite>(target) != null)
        {
            switch (state)
            {
                case State.Normal: if (mNormalSprite2DSet) SetSprite(mNormalSprite2D); break;
                case State.Hover: SetSprite(hoverSprite2D != null ? hoverSprite2D : normalSprite2D); break;
                case State.Pressed: SetSprite(pressedSprite2D != null ? pressedSprite2D : normalSprite2D); break;
                case State.Disabled: SetSprite(disabledSprite2D != null ? disabledSprite2D : normalSprite2D); break;
            }
        }
    }

    protected void SetSprite(string sp)
    {
        var s = NGUITools.Peek<UISprite>(target);
        if (s != null && !string.IsNullOrEmpty(sp) && s.spriteName != sp)
        {
            s.spriteName = sp;
            if (pixelSnap) s.MakePixelPerfect();
        }
    }

    protected void SetSprite(Sprite sp)
    {
        var s = NGUITools.Peek<UI2DSprite>(target);
        if (s != null && sp != null && s.sprite2D != sp)
        {
            s.sprite2D = sp;
            if (pixelSnap) s.MakePixelPerfect();
        }
    }

    // Runs onClick as NGUI's OnClick does; UITap calls it for a tap.
    public void Click()
    {
        if (current != null || !isEnabled || !enabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}

// Plays nothing: the stand-in has no audio.
public class UIPlaySound : MonoBehaviour
{
    public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, Custom, OnEnable, OnDisable }

    public AudioClip audioClip;
    /// <summary>
    /// Nothing here reads trigger; NGUI's component plays by itself on the chosen event (click,
    /// hover, press, enable and so on), while this one only counts calls to Play.
    /// </summary>
    public Trigger trigger = Trigger.OnClick;
    public float volume = 1f;
    public float pitch = 1f;

    [NonSerialized] public int playCount;

    public void Play()
    {
        playCount++;
        NGUITools.PlaySound(audioClip, volume, pitch);
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void FloatDelegate(GameObject go, float delta);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public delegate void ObjectDelegate(GameObject go, GameObject obj);
    public delegate void KeyCodeDelegate(GameObject go, KeyCode key);

    public object parameter;
    /// <summary>
    /// NGUI's listener calls these delegates from its own event handlers (OnClick, OnPress and so
    /// on); this one has no such handlers, so a delegate runs only when other code calls it.
    /// </summary>
    public VoidDelegate onSubmit;
    public VoidDelegate onClick;
    public VoidDelegate onDoubleClick;
    public BoolDelegate onHover;
    public BoolDelegate onPress;
    public BoolDelegate onSelect;
    public FloatDelegate onScroll;
    public VoidDelegate onDragStart;
    public VectorDelegate onDrag;
    public VoidDelegate onDragOver;
    public VoidDelegate onDragOut;
    public VoidDelegate onDragEnd;
    public ObjectDelegate onDrop;
    public KeyCodeDelegate onKey;
    public BoolDelegate onTooltip;

    public static UIEventListener Get(GameObject go)
    {
        var listener = NGUITools.Peek<UIEventListener>(go);
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }

    public static UIEventListener Get(Component c) { return Get(c.gameObject); }
}

public class UIEventTrigger : MonoBehaviour
{
    public static UIEventTrigger current;

    public List<EventDelegate> onHoverOver = new List<EventDelegate>();
    public List<EventDelegate> onHoverOut = new List<EventDelegate>();
    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();
    public List<EventDelegate> onSelect = new List<EventDelegate>();
    public List<EventDelegate> onDeselect = new List<EventDelegate>();
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public List<EventDelegate> onDoubleClick = new List<EventDelegate>();
    public List<EventDelegate> onDragStart = new List<EventDelegate>();
    public List<EventDelegate> onDragEnd = new List<EventDelegate>();
    public List<EventDelegate> onDragOver = new List<EventDelegate>();
    public List<EventDelegate> onDragOut = new List<EventDelegate>();
    public List<EventDelegate> onDrag = new List<EventDelegate>();

    public bool isColliderEnabled
    {
        get
        {
            var c = NGUITools.Peek<Collider>(gameObject);
            if (c != null) return c.enabled;
            var b = NGUITools.Peek<Collider2D>(gameObject);
            // With neither kind of collider this gives true; NGUI's gives false.
            return b == null || b.enabled;
        }
    }

    // Runs one list with current set, as NGUI's handlers do.
    public void Fire(List<EventDelegate> list)
    {
        if (current != null || !enabled) return;
        current = this;
        try { EventDelegate.Execute(list); }
        finally { current = null; }
    }
}
