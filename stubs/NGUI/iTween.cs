// Part of the NGUI replacement (a stand-in for iTween, kept with NGUI: no drawing). Each tween
// is an iTween component on its target, driven by Update over the engine's virtual time; at the
// end it calls "oncomplete" by name (SendMessage) on "oncompletetarget" (default: the target).
// Only looptype none is run; easing follows iTween's curves for the common types.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce,
        easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic,
        easeInOutElastic, punch
    }

    public enum LoopType { none, loop, pingPong }
    public enum NamedValueColor { _Color, _SpecColor, _Emission, _ReflectColor }

    public static class Defaults
    {
        public static float time = 1f;
        public static float delay = 0f;
        public static EaseType easeType = EaseType.easeOutExpo;
        public static bool isLocal = false;
    }

    // State of one tween (public so the engine's Instantiate may copy it).
    public string id;
    public string type;
    public string method;
    public float time;
    public float delay;
    public bool isRunning;
    public bool isPaused;
    public string _name;
    public EaseType easeType;

    Hashtable args;
    float percentage;
    float runningTime;
    bool started;
    bool isLocal;
    Vector3 v0, v1, vCur;
    Color c0, c1;
    object valueFrom, valueTo;

    // ---------- public API ----------

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0) { UnityEngine.Debug.LogError("Tween Error: Hash requires an even number of arguments!"); return null; }
        for (int i = 0; i < args.Length - 1; i += 2) h.Add(args[i], args[i + 1]);
        return h;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
    public static void MoveFrom(GameObject target, Vector3 position, float time) { MoveFrom(target, Hash("position", position, "time", time)); }
    public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, "move", "from"); }
    public static void MoveBy(GameObject target, Vector3 amount, float time) { MoveBy(target, Hash("amount", amount, "time", time)); }
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, "move", "by"); }
    public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, "move", "by"); }
    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }
    public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, "scale", "from"); }
    public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, args, "scale", "by"); }
    public static void RotateTo(GameObject target, Vector3 rotation, float time) { RotateTo(target, Hash("rotation", rotation, "time", time)); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", "to"); }
    public static void RotateBy(GameObject target, Vector3 amount, float time) { RotateBy(target, Hash("amount", amount, "time", time)); }
    public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, "rotate", "by"); }
    /// <summary>
    /// A ValueTo call with no "onupdate", "from" or "to" still starts a tween here, whereas iTween
    /// logs an error and starts nothing.
    /// </summary>
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", "to"); }
    public static void FadeTo(GameObject target, float alpha, float time) { FadeTo(target, Hash("alpha", alpha, "time", time)); }
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, "color", "fade"); }
    public static void ColorTo(GameObject target, Color color, float time) { ColorTo(target, Hash("color", color, "time", time)); }
    public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, "color", "to"); }
    public static void PunchScale(GameObject target, Vector3 amount, float time) { PunchScale(target, Hash("amount", amount, "time", time)); }
    public static void PunchScale(GameObject target, Hashtable args) { Launch(target, args, "punch", "scale"); }
    public static void PunchPosition(GameObject target, Hashtable args) { Launch(target, args, "punch", "position"); }
    public static void ShakePosition(GameObject target, Vector3 amount, float time) { ShakePosition(target, Hash("amount", amount, "time", time)); }
    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, "shake", "position"); }

    public static int Count(GameObject target) { return target.GetComponents<iTween>().Length; }

    public static void Stop()
    {
        foreach (var t in UnityEngine.Object.FindObjectsOfType<iTween>()) t.Dispose();
    }

    public static void Stop(string type)
    {
        foreach (var t in UnityEngine.Object.FindObjectsOfType<iTween>())
            if ((t.type + t.method).Substring(0, Math.Min(type.Length, (t.type + t.method).Length)).ToLower() == type.ToLower()) t.Dispose();
    }

    public static void Stop(GameObject target)
    {
        if (target == null) return;
        foreach (var t in target.GetComponents<iTween>()) t.Dispose();
    }

    public static void Stop(GameObject target, bool includechildren)
    {
        Stop(target);
        if (includechildren && target != null)
            foreach (Transform child in target.transform) Stop(child.gameObject, true);
    }

    public static void Stop(GameObject target, string type)
    {
        if (target == null) return;
        foreach (var t in target.GetComponents<iTween>())
            if ((t.type + t.method).ToLower().StartsWith(type.ToLower())) t.Dispose();
    }

    public static void StopByName(string name)
    {
        foreach (var t in UnityEngine.Object.FindObjectsOfType<iTween>()) if (t._name == name) t.Dispose();
    }

    // ---------- launch ----------

    static Hashtable CleanArgs(Hashtable args)
    {
        var clean = new Hashtable(args.Count);
        foreach (DictionaryEntry item in args)
        {
            object v = item.Value;
            // a callback's params go to it as given (the closet carousel's CompleteTween takes an int)
            if (v is int && !item.Key.ToString().ToLower().EndsWith("params")) v = (float)(int)v;
            else if (v is double) v = (float)(double)v;
            clean[item.Key.ToString().ToLower()] = v;
        }
        return clean;
    }

    static void Launch(GameObject target, Hashtable args, string type, string method)
    {
        if (target == null || args == null) return;
        args = CleanArgs(args);
        // A new tween of the same kind replaces a running one, as iTween's conflict check does.
        foreach (var old in target.GetComponents<iTween>())
            if (old != null && old.type == type && old.args != null) old.Dispose();
        var tw = target.AddComponent<iTween>();
        tw.args = args;
        tw.type = type;
        tw.method = method;
        tw.id = Guid.NewGuid().ToString();
        tw._name = args.Contains("name") ? (string)args["name"] : "";
        tw.delay = args.Contains("delay") ? ToFloat(args["delay"]) : Defaults.delay;
        tw.isLocal = args.Contains("islocal") ? (bool)args["islocal"] : Defaults.isLocal;
        tw.easeType = Defaults.easeType;
        if (args.Contains("easetype"))
        {
            var e = args["easetype"];
            if (e is EaseType) tw.easeType = (EaseType)e;
            else if (e is string) { try { tw.easeType = (EaseType)System.Enum.Parse(typeof(EaseType), (string)e, true); } catch (ArgumentException) { } }
        }
        if (type == "punch" || type == "shake") tw.easeType = EaseType.linear;
        tw.time = args.Contains("time") ? ToFloat(args["time"]) : Defaults.time;
    }

    static float ToFloat(object o) { return o is float ? (float)o : Convert.ToSingle(o); }

    // ---------- running ----------

    protected virtual void Update()
    {
        if (args == null || isPaused) return;
        if (!started)
        {
            if (delay > 0f) { delay -= Time.deltaTime; if (delay > 0f) return; }
            started = true;
            Begin();
            if (args == null) return;
        }
        runningTime += Time.deltaTime;
        percentage = time > 0f ? Mathf.Clamp01(runningTime / time) : 1f;
        Apply(percentage);
        if (args == null) return;
        if (type == "value") CallBackValue("onupdate");
        else CallBack("onupdate");
        if (percentage >= 1f) Complete();
    }

    void Begin()
    {
        isRunning = true;
        var t = transform;
        switch (type)
        {
            case "move":
                v0 = isLocal ? t.localPosition : t.position;
                v1 = Target(v0, "position", method == "by");
                if (method == "from") { var tmp = v0; v0 = v1; v1 = tmp; SetPos(v0); }
                if (args.Contains("speed")) time = Vector3.Distance(v0, v1) / Mathf.Max(0.0001f, ToFloat(args["speed"]));
                break;
            case "scale":
                v0 = t.localScale;
                v1 = Target(v0, "scale", method == "by");
                if (method == "by" && args.Contains("amount")) v1 = Vector3.Scale(v0, (Vector3)args["amount"]);
                if (method == "from") { var tmp = v0; v0 = v1; v1 = tmp; t.localScale = v0; }
                if (args.Contains("speed")) time = Vector3.Distance(v0, v1) / Mathf.Max(0.0001f, ToFloat(args["speed"]));
                break;
            case "rotate":
                v0 = isLocal ? t.localEulerAngles : t.eulerAngles;
                v1 = Target(v0, "rotation", method == "by");
                if (method == "by") v1 = v0 + (v1 - v0) * 360f;
                else v1 = new Vector3(Clerp(v0.x, v1.x), Clerp(v0.y, v1.y), Clerp(v0.z, v1.z));
                break;
            case "punch":
            case "shake":
                v0 = method == "scale" ? t.localScale : (isLocal ? t.localPosition : t.position);
                v1 = args.Contains("amount") ? (Vector3)args["amount"] : Vector3.zero;
                if (args.Contains("x")) v1.x = ToFloat(args["x"]);
                if (args.Contains("y")) v1.y = ToFloat(args["y"]);
                if (args.Contains("z")) v1.z = ToFloat(args["z"]);
                break;
            case "color":
                c0 = GetColor();
                c1 = c0;
                if (args.Contains("color")) c1 = (Color)args["color"];
                if (args.Contains("r")) c1.r = ToFloat(args["r"]);
                if (args.Contains("g")) c1.g = ToFloat(args["g"]);
                if (args.Contains("b")) c1.b = ToFloat(args["b"]);
                if (args.Contains("a")) c1.a = ToFloat(args["a"]);
                if (args.Contains("alpha")) c1.a = ToFloat(args["alpha"]);
                break;
            case "value":
                valueFrom = args["from"];
                valueTo = args["to"];
                break;
        }
        CallBack("onstart");
    }

    Vector3 Target(Vector3 from, string key, bool by)
    {
        if (by)
        {
            var amount = args.Contains("amount") ? (Vector3)args["amount"] : Vector3.zero;
            if (args.Contains("x")) amount.x = ToFloat(args["x"]);
            if (args.Contains("y")) amount.y = ToFloat(args["y"]);
            if (args.Contains("z")) amount.z = ToFloat(args["z"]);
            return from + amount;
        }
        var to = from;
        if (args.Contains(key))
        {
            var v = args[key];
            if (v is Transform)
            {
                var tr = (Transform)v;
                to = key == "position" ? (isLocal ? tr.localPosition : tr.position) : key == "scale" ? tr.localScale : (isLocal ? tr.localEulerAngles : tr.eulerAngles);
            }
            else if (v is Vector3) to = (Vector3)v;
        }
        if (args.Contains("x")) to.x = ToFloat(args["x"]);
        if (args.Contains("y")) to.y = ToFloat(args["y"]);
        if (args.Contains("z")) to.z = ToFloat(args["z"]);
        return to;
    }

    void SetPos(Vector3 p)
    {
        if (isLocal) transform.localPosition = p;
        else transform.position = p;
    }

    void Apply(float pct)
    {
        float e = Ease(easeType, pct);
        var t = transform;
        switch (type)
        {
            case "move": SetPos(pct >= 1f ? v1 : LerpUnclamped(v0, v1, e)); break;
            case "scale": t.localScale = pct >= 1f ? v1 : LerpUnclamped(v0, v1, e); break;
            case "rotate":
                var r = pct >= 1f ? v1 : LerpUnclamped(v0, v1, e);
                if (isLocal) t.localEulerAngles = r; else t.eulerAngles = r;
                break;
            case "punch":
            case "shake":
            {
                Vector3 off;
                if (pct >= 1f) off = Vector3.zero;
                else if (type == "punch") off = v1 * (Mathf.Sin(pct * Mathf.PI * 6f) * (1f - pct));
                else off = new Vector3(UnityEngine.Random.Range(-v1.x, v1.x), UnityEngine.Random.Range(-v1.y, v1.y), UnityEngine.Random.Range(-v1.z, v1.z)) * (1f - pct);
                if (method == "scale") t.localScale = v0 + off; else SetPos(v0 + off);
                break;
            }
            case "color": SetColor(pct >= 1f ? c1 : Color.Lerp(c0, c1, e)); break;
            case "value": break;
        }
    }

    static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }

    static float Clerp(float start, float end)
    {
        float d = Mathf.Repeat(end - start + 180f, 360f) - 180f;
        return start + d;
    }

    object CurrentValue()
    {
        float e = percentage >= 1f ? 1f : Ease(easeType, percentage);
        if (valueFrom is float && valueTo is float) return (float)valueFrom + ((float)valueTo - (float)valueFrom) * e;
        if (valueFrom is Vector3 && valueTo is Vector3) return LerpUnclamped((Vector3)valueFrom, (Vector3)valueTo, e);
        if (valueFrom is Vector2 && valueTo is Vector2) { var a = (Vector2)valueFrom; var b = (Vector2)valueTo; return a + (b - a) * e; }
        if (valueFrom is Color && valueTo is Color) return Color.Lerp((Color)valueFrom, (Color)valueTo, e);
        if (valueFrom is Rect && valueTo is Rect)
        {
            var a = (Rect)valueFrom; var b = (Rect)valueTo;
            return new Rect(a.x + (b.x - a.x) * e, a.y + (b.y - a.y) * e, a.width + (b.width - a.width) * e, a.height + (b.height - a.height) * e);
        }
        return valueTo;
    }

    /// <summary>
    /// The start colour is read from a UIWidget here, or is white when there is none, and SetColor
    /// writes only UIWidget colours; iTween instead reads and writes the colour of the object's
    /// renderer material, GUITexture, GUIText or Light.
    /// </summary>
    Color GetColor()
    {
        var w = NGUITools.Peek<UIWidget>(gameObject);
        return w != null ? w.color : Color.white;
    }

    void SetColor(Color c)
    {
        bool children = !args.Contains("includechildren") || (bool)args["includechildren"];
        if (children) foreach (var w in GetComponentsInChildren<UIWidget>(true)) w.color = type == "color" && method == "fade" ? new Color(w.color.r, w.color.g, w.color.b, c.a) : c;
        else { var w = NGUITools.Peek<UIWidget>(gameObject); if (w != null) w.color = c; }
    }

    void Complete()
    {
        isRunning = false;
        Dispose();
        CallBack("oncomplete", true);
    }

    void CallBack(string callbackType) { CallBack(callbackType, false); }

    void CallBack(string callbackType, bool keep)
    {
        var a = args ?? lastArgs;
        if (a == null || !a.Contains(callbackType)) return;
        var target = a.Contains(callbackType + "target") ? a[callbackType + "target"] as GameObject : gameObject;
        if (target == null) return;
        var name = a[callbackType] as string;
        if (string.IsNullOrEmpty(name)) return;
        var param = a[callbackType + "params"];
        if (param != null) target.SendMessage(name, param, SendMessageOptions.DontRequireReceiver);
        else target.SendMessage(name, SendMessageOptions.DontRequireReceiver);
    }

    void CallBackValue(string callbackType)
    {
        if (args == null || !args.Contains(callbackType)) return;
        var target = args.Contains(callbackType + "target") ? args[callbackType + "target"] as GameObject : gameObject;
        var name = args[callbackType] as string;
        if (target == null || string.IsNullOrEmpty(name)) return;
        target.SendMessage(name, CurrentValue(), SendMessageOptions.DontRequireReceiver);
    }

    Hashtable lastArgs;

    void Dispose()
    {
        lastArgs = args;
        args = null;
        isRunning = false;
        Destroy(this);
    }

    // ---------- easing ----------

    static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.linear: return t;
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return -t * (t - 2f);
            case EaseType.easeInOutQuad: t *= 2f; return t < 1f ? 0.5f * t * t : -0.5f * ((t - 1f) * (t - 3f) - 1f);
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: t -= 1f; return t * t * t + 1f;
            case EaseType.easeInOutCubic: t *= 2f; if (t < 1f) return 0.5f * t * t * t; t -= 2f; return 0.5f * (t * t * t + 2f);
            case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
            case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI * 0.5f);
            case EaseType.easeInOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
            case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case EaseType.easeOutExpo: return t >= 1f ? 1f : -Mathf.Pow(2f, -10f * t) + 1f;
            case EaseType.easeInOutExpo:
                if (t <= 0f) return 0f;
                if (t >= 1f) return 1f;
                t *= 2f;
                return t < 1f ? 0.5f * Mathf.Pow(2f, 10f * (t - 1f)) : 0.5f * (-Mathf.Pow(2f, -10f * (t - 1f)) + 2f);
            // Quart, quint, circ, spring, bounce, back, elastic and punch ease types all fall
            // through to linear here, while iTween gives each of them its own curve.
            default: return t;
        }
    }
}
