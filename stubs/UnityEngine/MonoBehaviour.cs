// Part of the engine stand-in: a plain replacement for Unity's runtime, without drawing.
// MonoBehaviour: coroutines and Invoke; Unity messages found by name (private and inherited methods included).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Starts and stops coroutines and Invoke calls through an internal scheduler, and finds
    /// messages by reflection over public, private and inherited instance methods, stopping before
    /// this engine's own assembly; each lookup, a miss included, is cached per type, name and
    /// argument count.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool started, startQueued;
        internal readonly long order = Runtime.NextOrder();

        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine) { return Scheduler.Start(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Find(GetType(), methodName, value != null ? 1 : 0);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator e;
            try { e = (IEnumerator)m.Invoke(this, value != null ? new[] { value } : null); }
            catch (Exception ex) { Runtime.LogException(ex); return null; }
            return Scheduler.Start(this, e, methodName);
        }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
        public void StopCoroutine(IEnumerator routine) { Scheduler.Stop(this, c => c.root == routine); }
        public void StopCoroutine(Coroutine routine) { Scheduler.Stop(this, c => c == routine); }
        public void StopCoroutine(string methodName) { Scheduler.Stop(this, c => c.methodName == methodName); }
        public void StopAllCoroutines() { Scheduler.Stop(this, c => true); }

        public void Invoke(string methodName, float time) { Scheduler.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Scheduler.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Scheduler.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Scheduler.CancelInvoke(this, methodName); }
        public bool IsInvoking() { return Scheduler.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return Scheduler.IsInvoking(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    // Finds and calls Unity messages by name.
    internal static class Messages
    {
        static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // The first method of that name on the type or a base type (stopping at the engine's own classes);
        // argCount -1: any parameter count of 0 or 1 (SendMessage).
        public static MethodInfo Find(Type type, string name, int argCount)
        {
            string key = type.AssemblyQualifiedName + "|" + name + "|" + argCount;
            MethodInfo found;
            if (cache.TryGetValue(key, out found)) return found;
            for (var t = type; t != null && t.Assembly != typeof(Messages).Assembly && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (argCount >= 0 ? n == argCount : n <= 1) { found = m; break; }
                }
            cache[key] = found;
            return found;
        }

        // Calls a message; an exception is printed and swallowed. Returns what the method returned.
        public static object Call(object target, string name, params object[] args)
        {
            var m = Find(target.GetType(), name, args.Length);
            if (m == null) return null;
            return Invoke(m, target, args);
        }

        public static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args.Length == 0 ? null : args); }
            catch (Exception e) { Runtime.LogException(e); return null; }
        }
    }
}
