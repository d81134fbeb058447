// Part of the NGUI replacement (a stand-in for NGUI: no drawing). EventDelegate: a callback
// given as a delegate or as a target MonoBehaviour plus a method name, found by reflection
// (private, protected and inherited methods too), with optional typed parameters.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    [Serializable]
    public class Parameter
    {
        public UnityEngine.Object obj;
        public string field;
        [NonSerialized] object mValue;
        [NonSerialized] bool mValueSet;
        [NonSerialized] public Type expectedType = typeof(void);
        [NonSerialized] public bool cached;
        [NonSerialized] public PropertyInfo propInfo;
        [NonSerialized] public FieldInfo fieldInfo;

        public Parameter() { }
        public Parameter(UnityEngine.Object obj, string field) { this.obj = obj; this.field = field; }
        public Parameter(object val) { mValue = val; mValueSet = true; }

        public object value
        {
            get
            {
                if (mValueSet) return mValue;
                if (obj == null) return null;
                if (string.IsNullOrEmpty(field)) return obj;
                const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                for (var t = obj.GetType(); t != null; t = t.BaseType)
                {
                    var fi = t.GetField(field, F | BindingFlags.DeclaredOnly);
                    if (fi != null) return fi.GetValue(obj);
                    var pi = t.GetProperty(field, F | BindingFlags.DeclaredOnly);
                    if (pi != null) return pi.GetValue(obj, null);
                }
                return null;
            }
            set { mValue = value; mValueSet = true; }
        }

        public Type type
        {
            get
            {
                if (mValueSet && mValue != null) return mValue.GetType();
                if (obj == null) return typeof(void);
                return string.IsNullOrEmpty(field) ? obj.GetType() : (value != null ? value.GetType() : typeof(void));
            }
        }
    }

    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    [SerializeField] Parameter[] mParameters;
    public bool oneShot = false;

    [NonSerialized] Callback mCachedCallback;
    [NonSerialized] bool mRawDelegate;
    [NonSerialized] bool mCached;
    [NonSerialized] MethodInfo mMethod;
    [NonSerialized] ParameterInfo[] mParameterInfos;
    [NonSerialized] object[] mArgs;

    static int s_Hash = "EventDelegate".GetHashCode();

    public EventDelegate() { }
    public EventDelegate(Callback call) { Set(call); }
    public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

    public MonoBehaviour target
    {
        get { return mTarget; }
        set { mTarget = value; mCachedCallback = null; mRawDelegate = false; mCached = false; mMethod = null; mParameterInfos = null; mParameters = null; }
    }

    public string methodName
    {
        get { return mMethodName; }
        set { mMethodName = value; mCachedCallback = null; mRawDelegate = false; mCached = false; mMethod = null; mParameterInfos = null; mParameters = null; }
    }

    public Parameter[] parameters
    {
        get { if (!mCached) Cache(); return mParameters; }
    }

    public bool isValid
    {
        get
        {
            if (!mCached) Cache();
            return (mRawDelegate && mCachedCallback != null) || (mTarget != null && !string.IsNullOrEmpty(mMethodName));
        }
    }

    public bool isEnabled
    {
        get
        {
            if (!mCached) Cache();
            if (mRawDelegate && mCachedCallback != null) return true;
            if (mTarget == null) return false;
            return mTarget.enabled;
        }
    }

    static bool IsValid(Callback callback) { return callback != null && callback.Method != null; }

    public override bool Equals(object obj)
    {
        if (obj == null) return !isValid;
        if (obj is Callback)
        {
            var cb = (Callback)obj;
            if (cb.Equals(mCachedCallback)) return true;
            var mb = cb.Target as MonoBehaviour;
            return mTarget == mb && string.Equals(mMethodName, GetMethodName(cb));
        }
        var del = obj as EventDelegate;
        if (del != null)
        {
            if (ReferenceEquals(this, del)) return true;
            // Two raw delegates (no target) count as equal here only when their cached callbacks
            // are equal, while NGUI compares only target and method name, so there any two raw
            // delegates match.
            if (mTarget == null && del.mTarget == null)
                return mCachedCallback != null && mCachedCallback.Equals(del.mCachedCallback);
            return mTarget == del.mTarget && string.Equals(mMethodName, del.mMethodName);
        }
        return false;
    }

    public override int GetHashCode() { return s_Hash; }

    static string GetMethodName(Callback callback) { return callback.Method.Name; }

    void Set(Callback call)
    {
        Clear();
        if (call != null && IsValid(call))
        {
            mTarget = call.Target as MonoBehaviour;
            if (mTarget == null) { mRawDelegate = true; mCachedCallback = call; mMethodName = null; }
            else { mMethodName = GetMethodName(call); mRawDelegate = false; mCachedCallback = call; }
            // A lambda's compiler-made method on a MonoBehaviour is still called through the delegate.
        }
    }

    public void Set(MonoBehaviour target, string methodName)
    {
        Clear();
        mTarget = target;
        mMethodName = methodName;
    }

    void Cache()
    {
        mCached = true;
        if (mRawDelegate) return;
        if (mCachedCallback != null && mCachedCallback.Target as MonoBehaviour == mTarget && GetMethodName(mCachedCallback) == mMethodName)
        {
            mMethod = mCachedCallback.Method;
            mParameterInfos = mMethod.GetParameters();
            if (mParameters == null || mParameters.Length != mParameterInfos.Length) mParameters = MakeParams(mParameterInfos, mParameters);
            return;
        }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return;
        mMethod = FindMethod(mTarget.GetType(), mMethodName);
        if (mMethod == null)
        {
            UnityEngine.Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
            return;
        }
        mParameterInfos = mMethod.GetParameters();
        if (mParameterInfos.Length == 0)
        {
            if (mMethod.ReturnType == typeof(void) && !mMethod.IsStatic)
                mCachedCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, mMethod, false);
            mParameters = null;
        }
        else if (mParameters == null || mParameters.Length != mParameterInfos.Length)
        {
            mParameters = MakeParams(mParameterInfos, mParameters);
        }
        if (mParameters != null)
            for (int i = 0; i < mParameters.Length && i < mParameterInfos.Length; ++i)
                mParameters[i].expectedType = mParameterInfos[i].ParameterType;
    }

    static Parameter[] MakeParams(ParameterInfo[] infos, Parameter[] old)
    {
        if (infos.Length == 0) return null;
        var p = new Parameter[infos.Length];
        for (int i = 0; i < p.Length; ++i)
        {
            p[i] = (old != null && i < old.Length && old[i] != null) ? old[i] : new Parameter();
            p[i].expectedType = infos[i].ParameterType;
        }
        return p;
    }

    internal static MethodInfo FindMethod(Type type, string name)
    {
        const BindingFlags F = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (var t = type; t != null; t = t.BaseType)
        {
            MethodInfo best = null;
            foreach (var m in t.GetMethods(F))
            {
                if (m.Name != name || m.IsGenericMethodDefinition) continue;
                if (best == null || m.GetParameters().Length < best.GetParameters().Length) best = m;
            }
            if (best != null) return best;
        }
        return null;
    }

    public bool Execute()
    {
        if (!mCached) Cache();
        if (mCachedCallback != null && (mRawDelegate || mParameters == null || mParameters.Length == 0))
        {
            if (!mRawDelegate && mTarget == null) return false;
            mCachedCallback();
            return true;
        }
        if (mMethod == null) return false;
        if (!mMethod.IsStatic && mTarget == null) return false;
        int n = mParameterInfos != null ? mParameterInfos.Length : 0;
        if (mArgs == null || mArgs.Length != n) mArgs = new object[n];
        for (int i = 0; i < n; ++i)
        {
            var pt = mParameterInfos[i].ParameterType;
            object v = (mParameters != null && i < mParameters.Length && mParameters[i] != null) ? mParameters[i].value : null;
            if (v != null && !pt.IsInstanceOfType(v))
            {
                try { v = Convert.ChangeType(v, pt); } catch { v = null; }
            }
            if (v == null && pt.IsValueType) v = Activator.CreateInstance(pt);
            mArgs[i] = v;
        }
        try
        {
            mMethod.Invoke(mMethod.IsStatic ? null : mTarget, mArgs);
        }
        catch (TargetInvocationException ex)
        {
            throw ex.InnerException ?? ex;
        }
        finally
        {
            for (int i = 0; i < mArgs.Length; ++i) mArgs[i] = null;
        }
        return true;
    }

    public void Clear()
    {
        mTarget = null;
        mMethodName = null;
        mRawDelegate = false;
        mCachedCallback = null;
        mParameters = null;
        mCached = false;
        mMethod = null;
        mParameterInfos = null;
        mArgs = null;
    }

    public override string ToString()
    {
        if (mTarget != null)
        {
            string typeName = mTarget.GetType().ToString();
            int period = typeName.LastIndexOf('.');
            if (period > 0) typeName = typeName.Substring(period + 1);
            return string.IsNullOrEmpty(methodName) ? typeName + "/[delegate]" : typeName + "/" + methodName;
        }
        return mRawDelegate ? "[delegate]" : null;
    }

    // ---- list helpers ----

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count;)
        {
            var del = list[i];
            if (del != null)
            {
                try { del.Execute(); }
                catch (Exception ex)
                {
                    var inner = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                    UnityEngine.Debug.LogError(inner.ToString());
                }
                if (i >= list.Count) break;
                if (list[i] != del) continue;
                if (del.oneShot) { list.RemoveAt(i); continue; }
            }
            ++i;
        }
    }

    public static bool IsValid(List<EventDelegate> list)
    {
        if (list == null) return false;
        foreach (var del in list) if (del != null && del.isValid) return true;
        return false;
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        var del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null) return;
        list.Clear();
        list.Add(del);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        // A null list gives null here with no message, while NGUI also logs a warning.
        if (list == null) return null;
        foreach (var d in list) if (d != null && d.Equals(callback)) return d;
        var del = new EventDelegate(callback);
        del.oneShot = oneShot;
        list.Add(del);
        return del;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev != null && ev.oneShot); }

    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        // A null list or a null ev returns here with no message, while NGUI logs a warning for a
        // null list.
        if (list == null || ev == null) return;
        // As in NGUI: a delegate equal to one in the list (same target and method) is not added twice.
        foreach (var d in list) if (d != null && d.Equals(ev)) return;
        // The caller's own instance goes into the list and has its oneShot overwritten, while NGUI
        // adds a new EventDelegate copied from ev's target, method and parameters and leaves ev
        // unchanged.
        ev.oneShot = oneShot;
        list.Add(ev);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; ++i)
        {
            var del = list[i];
            if (del != null && del.Equals(callback)) { list.RemoveAt(i); return true; }
        }
        return false;
    }

    public static bool Remove(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; ++i)
        {
            var del = list[i];
            if (del != null && del.Equals(ev)) { list.RemoveAt(i); return true; }
        }
        return false;
    }
}
