// Part of the NGUI replacement (a stand-in for NGUI: no drawing). Inputs and choices:
// UIInput (value, onChange, onSubmit, validation, limits, default text shown in its label),
// UIToggle (value, groups, onChange) and UIPopupList (value, items, onChange).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public enum InputType { Standard, AutoCorrect, Password }
    public enum Validation { None, Integer, Float, Alphanumeric, Username, Name, Filename }
    public enum KeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7 }
    public enum OnReturnKey { Default, Submit, NewLine }
    public delegate char OnValidate(string text, int charIndex, char addedChar);

    public static UIInput current;
    public static UIInput selection;

    public UILabel label;
    public InputType inputType = InputType.Standard;
    public OnReturnKey onReturnKey = OnReturnKey.Default;
    public KeyboardType keyboardType = KeyboardType.Default;
    public bool hideInput = false;
    public bool selectAllTextOnFocus = true;
    public Validation validation = Validation.None;
    public int characterLimit = 0;
    public string savedAs;
    [NonSerialized] public GameObject selectOnTab;
    public Color activeTextColor = Color.white;
    public Color caretColor = new Color(1f, 1f, 1f, 0.8f);
    public Color selectionColor = new Color(1f, 223f / 255f, 141f / 255f, 0.5f);
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public OnValidate onValidate;

    [SerializeField] protected string mValue;
    [SerializeField] protected string mDefaultText = "";
    [SerializeField] protected bool mDefaultTextSet;
    [NonSerialized] protected Color mDefaultColor = Color.white;
    [NonSerialized] protected bool mDoInit = true;
    [NonSerialized] protected bool mLoadSavedValue = true;
    [NonSerialized] protected int mSelectionStart = 0;
    [NonSerialized] protected int mSelectionEnd = 0;

    public string defaultText
    {
        get { if (mDoInit) Init(); return mDefaultText; }
        set
        {
            if (mDoInit) Init();
            mDefaultText = value;
            mDefaultTextSet = true;
            UpdateLabel();
        }
    }

    public Color defaultColor
    {
        get { if (mDoInit) Init(); return mDefaultColor; }
        set { mDefaultColor = value; UpdateLabel(); }
    }

    public bool inputShouldBeHidden { get { return hideInput && label != null && !label.multiLine && inputType != InputType.Password; } }

    public string value
    {
        get { if (mDoInit) Init(); return mValue ?? ""; }
        set { Set(value, true); }
    }

    public bool isSelected
    {
        get { return selection == this; }
        set
        {
            if (!value) { if (isSelected) UITap.selectedObject = null; }
            else UITap.selectedObject = gameObject;
        }
    }

    public bool isFocused { get { return isSelected; } }
    /// <summary>
    /// In this stub the getter always gives the value's length and the setter ignores what it is
    /// given. In NGUI, a selected input reports its caret position, and setting the cursor position
    /// moves that caret.
    /// </summary>
    public int cursorPosition { get { return value.Length; } set { } }
    public int selectionStart { get { return mSelectionStart; } set { mSelectionStart = value; } }
    public int selectionEnd { get { return mSelectionEnd; } set { mSelectionEnd = value; } }

    public string Validate(string val)
    {
        if (string.IsNullOrEmpty(val)) return "";
        var sb = new StringBuilder(val.Length);
        for (int i = 0; i < val.Length; ++i)
        {
            char c = val[i];
            if (onValidate != null) c = onValidate(sb.ToString(), sb.Length, c);
            else if (validation != Validation.None) c = Validate(sb.ToString(), sb.Length, c);
            if (c != 0) sb.Append(c);
        }
        if (characterLimit > 0 && sb.Length > characterLimit) return sb.ToString(0, characterLimit);
        return sb.ToString();
    }

    public void Set(string value, bool notify = true)
    {
        if (mDoInit) Init();
        if (value == null) value = "";
        if (value == this.value) return;
        if (onValidate != null || validation != Validation.None) value = Validate(value);
        if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
        if (mValue != value)
        {
            mValue = value;
            mLoadSavedValue = false;
            if (!isSelected) SaveToPlayerPrefs(value);
            UpdateLabel();
            if (notify) ExecuteOnChange();
        }
    }

    protected void Init()
    {
        if (mDoInit && label != null)
        {
            mDoInit = false;
            if (!mDefaultTextSet) { mDefaultText = label.text; mDefaultTextSet = true; }
            mDefaultColor = label.color;
            UpdateLabel();
        }
    }

    protected void SaveToPlayerPrefs(string val)
    {
        if (!string.IsNullOrEmpty(savedAs))
        {
            if (string.IsNullOrEmpty(val)) PlayerPrefs.DeleteKey(savedAs);
            else PlayerPrefs.SetString(savedAs, val);
        }
    }

    protected virtual void Start()
    {
        if (mLoadSavedValue && !string.IsNullOrEmpty(savedAs)) LoadValue();
        else if (mValue != null) value = mValue.Replace("\\n", "\n");
        else if (mDoInit) Init();
    }

    protected virtual void OnSelect(bool isSelected)
    {
        if (isSelected) OnSelectEvent();
        else OnDeselectEvent();
    }

    protected void OnSelectEvent()
    {
        selection = this;
        if (mDoInit) Init();
        UpdateLabel();
    }

    protected void OnDeselectEvent()
    {
        if (mDoInit) Init();
        if (selection == this) selection = null;
        SaveToPlayerPrefs(mValue);
        UpdateLabel();
    }

    protected virtual void OnDisable() { if (selection == this) { selection = null; if (UITap.selectedObject == gameObject) UITap.selectedObject = null; } }

    // As NGUI's: the one way code (and the Player's `type`) submits an input.
    public void Submit()
    {
        if (gameObject.activeInHierarchy)
        {
            mValue = value;
            if (current == null)
            {
                current = this;
                try { EventDelegate.Execute(onSubmit); }
                finally { current = null; }
            }
            SaveToPlayerPrefs(mValue);
        }
    }

    protected void ExecuteOnChange()
    {
        if (current == null && EventDelegate.IsValid(onChange))
        {
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }

    public void RemoveFocus() { isSelected = false; }
    public void SaveValue() { SaveToPlayerPrefs(mValue); }

    public void LoadValue()
    {
        if (!string.IsNullOrEmpty(savedAs))
        {
            string val = mValue != null ? mValue.Replace("\\n", "\n") : "";
            mValue = "";
            value = PlayerPrefs.HasKey(savedAs) ? PlayerPrefs.GetString(savedAs) : val;
        }
    }

    // The label shows the value (stars for a password), or the default text while it is empty.
    public void UpdateLabel()
    {
        if (label == null) return;
        if (mDoInit) Init();
        bool selected = isSelected;
        string fullText = mValue ?? "";
        bool isEmpty = string.IsNullOrEmpty(fullText);
        label.color = (isEmpty && !selected) ? mDefaultColor : activeTextColor;
        string processed;
        if (isEmpty) processed = selected ? "" : mDefaultText;
        else if (inputType == InputType.Password) processed = new string('*', fullText.Length);
        else processed = fullText;
        label.text = processed;
    }

    /// <summary>
    /// Name and Filename keep every character in this stub. NGUI's rules for them also drop
    /// characters: Name keeps only letters and spaces in name form, and Filename drops characters
    /// that a file name cannot hold.
    /// </summary>
    protected char Validate(string text, int pos, char ch)
    {
        if (validation == Validation.None || !enabled) return ch;
        if (validation == Validation.Integer)
        {
            if (ch >= '0' && ch <= '9') return ch;
            if (ch == '-' && pos == 0 && !text.Contains("-")) return ch;
        }
        else if (validation == Validation.Float)
        {
            if (ch >= '0' && ch <= '9') return ch;
            if (ch == '-' && pos == 0 && !text.Contains("-")) return ch;
            if (ch == '.' && !text.Contains(".")) return ch;
        }
        else if (validation == Validation.Alphanumeric)
        {
            if (ch >= 'A' && ch <= 'Z') return ch;
            if (ch >= 'a' && ch <= 'z') return ch;
            if (ch >= '0' && ch <= '9') return ch;
        }
        else if (validation == Validation.Username) return char.ToLowerInvariant(ch);
        else return ch;     // Name and Filename: kept as typed
        return (char)0;
    }
}

public class UIToggle : MonoBehaviour
{
    public delegate bool Validate(bool choice);

    public static List<UIToggle> list = new List<UIToggle>();
    public static UIToggle current;

    public int group = 0;
    [NonSerialized] public UIWidget activeSprite;
    public bool invertSpriteState = false;
    [NonSerialized] public Animation activeAnimation;
    public UITweener tween;
    public bool startsActive = false;
    public bool instantTween = false;
    public bool optionCanBeNone = false;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public Validate validator;

    [SerializeField] bool mIsActive = true;
    [NonSerialized] bool mStarted = false;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value || optionCanBeNone || !mStarted) Set(value, true);
        }
    }

    public bool isColliderEnabled
    {
        get
        {
            var c = NGUITools.Peek<Collider>(gameObject);
            if (c != null) return c.enabled;
            var b = NGUITools.Peek<Collider2D>(gameObject);
            return b == null || b.enabled;
        }
    }

    public static UIToggle GetActiveToggle(int group)
    {
        foreach (var t in list)
            if (t != null && t.group == group && t.mIsActive) return t;
        return null;
    }

    protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDisable() { list.Remove(this); }

    public void Start()
    {
        if (mStarted) return;
        mIsActive = !startsActive;
        mStarted = true;
        bool instant = instantTween;
        instantTween = true;
        Set(startsActive, true);
        instantTween = instant;
    }

    public void Set(bool state, bool notify = true)
    {
        if (validator != null && !validator(state)) return;
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
            if (activeSprite != null) activeSprite.alpha = invertSpriteState ? (state ? 0f : 1f) : (state ? 1f : 0f);
        }
        else if (mIsActive != state)
        {
            if (group != 0 && state)
            {
                for (int i = 0, imax = list.Count; i < imax;)
                {
                    var cb = list[i];
                    if (cb != this && cb != null && cb.group == group) cb.Set(false, true);
                    if (list.Count != imax) { imax = list.Count; i = 0; }
                    else ++i;
                }
            }
            mIsActive = state;
            if (activeSprite != null) activeSprite.alpha = invertSpriteState ? (state ? 0f : 1f) : (state ? 1f : 0f);
            if (notify && current == null)
            {
                var tog = current;
                current = this;
                try { if (EventDelegate.IsValid(onChange)) EventDelegate.Execute(onChange); }
                finally { current = tog; }
            }
            if (tween != null)
            {
                tween.Play(state);
                if (instantTween) tween.tweenFactor = state ? 1f : 0f;
            }
        }
    }
}

public class UIPopupList : MonoBehaviour
{
    public enum Position { Auto, Above, Below }
    public enum OpenOn { ClickOrTap, RightClick, DoubleClick, Manual }
    public delegate void LegacyEvent(string val);

    public static UIPopupList current;

    [NonSerialized] public UIAtlas atlas;
    [NonSerialized] public UIFont bitmapFont;
    public Font trueTypeFont;
    public int fontSize = 16;
    public string backgroundSprite;
    public string highlightSprite;
    public Position position = Position.Auto;
    public NGUIText.Alignment alignment = NGUIText.Alignment.Left;
    public List<string> items = new List<string>();
    public List<object> itemData = new List<object>();
    public Vector2 padding = new Vector3(4f, 4f);
    public Color textColor = Color.white;
    public Color backgroundColor = Color.white;
    public Color highlightColor = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public bool isAnimated = true;
    public bool isLocalized = false;
    public OpenOn openOn = OpenOn.ClickOrTap;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected string mSelectedItem;

    /// <summary>
    /// This is always false in this stub, because Show opens nothing. In NGUI it is true while a
    /// popup's drop-down list is open.
    /// </summary>
    public bool isOpen { get { return false; } }

    public string value
    {
        get { return mSelectedItem; }
        set { Set(value, true); }
    }

    public object data
    {
        get { int index = items.IndexOf(mSelectedItem); return index > -1 && index < itemData.Count ? itemData[index] : null; }
    }

    public bool isColliderEnabled { get { var c = NGUITools.Peek<Collider>(gameObject); return c == null || c.enabled; } }

    public void Set(string value, bool notify = true)
    {
        if (mSelectedItem == value) return;
        mSelectedItem = value;
        if (mSelectedItem == null) return;
        if (notify && current == null)
        {
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }

    public void Clear() { items.Clear(); itemData.Clear(); }
    public void AddItem(string text) { items.Add(text); itemData.Add(null); }
    public void AddItem(string text, object data) { items.Add(text); itemData.Add(data); }
    public void RemoveItem(string text) { int i = items.IndexOf(text); if (i != -1) { items.RemoveAt(i); if (i < itemData.Count) itemData.RemoveAt(i); } }
    /// <summary>
    /// Show, CloseSelf and Close do nothing in this stub. In NGUI, Show builds and opens the
    /// drop-down of items, and the close calls take it down again.
    /// </summary>
    public void Show() { }
    public void CloseSelf() { }
    public static void Close() { }

    protected virtual void Start()
    {
        if (string.IsNullOrEmpty(mSelectedItem) && items.Count > 0) value = items[0];
    }
}
