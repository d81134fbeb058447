// Part of the NGUI replacement (a stand-in for NGUI's UICamera: no drawing, no raycasts).
// UITap delivers a tap to a named object as NGUI's event system would: press, selection,
// release and click, to the NGUI receivers (UIButton, UIEventListener, UIEventTrigger,
// UIToggle, UIPlaySound) and by SendMessage to everything else.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class UITap
{
    static GameObject mSelected;

    // The object that has the selection (an input being typed into, ...). Changing it sends
    // OnSelect(false) to the old one and OnSelect(true) to the new one.
    public static GameObject selectedObject
    {
        get { return mSelected != null ? mSelected : null; }
        set
        {
            var old = mSelected != null ? mSelected : null;
            if (old == value) return;
            mSelected = value;
            if (old != null) NotifySelect(old, false);
            if (value != null && mSelected == value) NotifySelect(value, true);
        }
    }

    // False when a tap cannot reach go: inactive, a disabled UIButton, or a disabled collider.
    public static bool CanReceive(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        foreach (var b in go.GetComponents<UIButton>()) if (b != null && !b.isEnabled) return false;
        var col = NGUITools.Peek<Collider>(go);
        if (col != null && !col.enabled) return false;
        var col2 = NGUITools.Peek<Collider2D>(go);
        if (col2 != null && !col2.enabled) return false;
        return true;
    }

    // A tap: press, select, release, then click. Returns false (and does nothing) when the
    // object cannot receive it.
    public static bool Click(GameObject go)
    {
        if (!CanReceive(go)) return false;
        Press(go, true);
        if (go != null && go.activeInHierarchy) selectedObject = go;
        if (go != null) Press(go, false);
        if (go == null || !go.activeInHierarchy) return true;
        SendClick(go);
        return true;
    }

    // The click part alone: onClick lists and handlers, toggles, then OnClick by SendMessage.
    public static void SendClick(GameObject go)
    {
        foreach (var b in go.GetComponents<UIButton>())
            if (b != null && b.enabled) b.Click();
        foreach (var l in go.GetComponents<UIEventListener>())
            if (l != null && l.onClick != null) l.onClick(go);
        foreach (var t in go.GetComponents<UIEventTrigger>())
            if (t != null && t.isColliderEnabled) t.Fire(t.onClick);
        foreach (var tog in go.GetComponents<UIToggle>())
            if (tog != null && tog.enabled && tog.isColliderEnabled) tog.value = !tog.value;
        foreach (var s in go.GetComponents<UIPlaySound>())
            if (s != null && s.enabled && s.trigger == UIPlaySound.Trigger.OnClick) s.Play();
        if (go != null) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    // A press (true) or release (false): UIEventTrigger onPress/onRelease, UIEventListener
    // onPress, then OnPress(pressed) by SendMessage (UIDragScrollView and the game's handlers).
    public static void Press(GameObject go, bool pressed)
    {
        if (!CanReceive(go)) return;
        foreach (var t in go.GetComponents<UIEventTrigger>())
            if (t != null && t.isColliderEnabled) t.Fire(pressed ? t.onPress : t.onRelease);
        foreach (var l in go.GetComponents<UIEventListener>())
            if (l != null && l.onPress != null) l.onPress(go, pressed);
        if (go != null) go.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
    }

    static void NotifySelect(GameObject go, bool selected)
    {
        if (go == null) return;
        foreach (var t in go.GetComponents<UIEventTrigger>())
            if (t != null && t.isColliderEnabled) t.Fire(selected ? t.onSelect : t.onDeselect);
        foreach (var l in go.GetComponents<UIEventListener>())
            if (l != null && l.onSelect != null) l.onSelect(go, selected);
        if (go != null) go.SendMessage("OnSelect", selected, SendMessageOptions.DontRequireReceiver);
    }

    // Typing into an input, as the Player's `type`: select it, set the value (onChange fires
    // when it changes) and submit (onSubmit).
    public static bool Type(GameObject go, string text)
    {
        var input = go != null ? NGUITools.Peek<UIInput>(go) : null;
        if (input == null || !go.activeInHierarchy) return false;
        selectedObject = go;
        input.value = text;
        input.Submit();
        return true;
    }
}
