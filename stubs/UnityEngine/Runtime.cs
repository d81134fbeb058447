// Part of the engine stand-in: a plain replacement for Unity's runtime, without drawing.
// The engine's inside: object registry, lifecycle messages, activation, destruction, Instantiate's copy
// of serialized fields, and the placeholders that stand in for scenes and prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    internal static class Runtime
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        struct PendingDestroy { public Object obj; public double due; }
        static readonly List<PendingDestroy> pendingDestroy = new List<PendingDestroy>();
        static long orderCounter;
        const int MaxFillDepth = 8;
        static int fillDepth;

        public static long NextOrder() { return ++orderCounter; }
        public static void Register(GameObject go) { objects.Add(go); }

        public static GameObject[] LiveObjects()
        {
            var r = new List<GameObject>(objects.Count);
            foreach (var go in objects) if (!go.destroyed) r.Add(go);
            return r.ToArray();
        }
        public static List<GameObject> Roots(bool includeAssets)
        {
            var r = new List<GameObject>();
            foreach (var go in objects)
                if (!go.destroyed && go.transformRef.parentRef == null && (includeAssets || !go.assetFlag)) r.Add(go);
            return r;
        }
        public static int RootIndex(Transform t) { return Roots(false).IndexOf(t.gameObjectRef); }

        public static T[] Cast<T>(Component[] cs)
        {
            var r = new T[cs.Length];
            for (int i = 0; i < cs.Length; i++) r[i] = (T)(object)cs[i];
            return r;
        }

        public static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            // the game's frames only: cut where reflection called in
            var lines = new List<string>();
            foreach (var line in (e.StackTrace ?? "").Split('\n'))
            {
                if (line.Contains("(wrapper managed-to-native)") || line.Contains("System.Reflection.")) break;
                lines.Add(line.TrimEnd('\r'));
            }
            Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", lines));
        }
        public static void Safe(Action a)
        {
            try { a(); } catch (Exception e) { LogException(e); }
        }

        // ---- lifecycle messages ----
        internal sealed class MsgSet { public MethodInfo Awake, Start, Update, LateUpdate, OnEnable, OnDisable, OnDestroy, OnApplicationPause; }
        static readonly Dictionary<Type, MsgSet> msgSets = new Dictionary<Type, MsgSet>();
        static MsgSet Msgs(Type t)
        {
            MsgSet s;
            if (!msgSets.TryGetValue(t, out s))
                msgSets[t] = s = new MsgSet
                {
                    Awake = Messages.Find(t, "Awake", 0), Start = Messages.Find(t, "Start", 0), Update = Messages.Find(t, "Update", 0),
                    LateUpdate = Messages.Find(t, "LateUpdate", 0), OnEnable = Messages.Find(t, "OnEnable", 0), OnDisable = Messages.Find(t, "OnDisable", 0),
                    OnDestroy = Messages.Find(t, "OnDestroy", 0), OnApplicationPause = Messages.Find(t, "OnApplicationPause", 1),
                };
            return s;
        }
        static object Call(MethodInfo m, MonoBehaviour b, params object[] args)
        {
            return m == null ? null : Messages.Invoke(m, b, args);
        }

        // Components added while a batch is open wake up (Awake/OnEnable) when the outermost batch closes,
        // so a prefab copy or a filled placeholder is complete before any of its Awakes run.
        static int suspend;
        static List<Component> batch = new List<Component>();
        public static void Begin() { suspend++; }
        public static void End()
        {
            if (--suspend > 0) return;
            var b = batch;
            batch = new List<Component>();
            foreach (var c in b)
                if (!c.destroyed && !c.awoken && !c.gameObjectRef.IsAsset && c.gameObjectRef.activeInHierarchy) BecameActive(c);
        }

        static void BecameActive(Component c)
        {
            var mb = c as MonoBehaviour;
            if (!c.awoken)
            {
                c.awoken = true;
                if (mb != null) Call(Msgs(mb.GetType()).Awake, mb);
            }
            var b = c as Behaviour;
            if (b != null && b.enabledFlag && !b.destroyed && b.gameObjectRef.activeInHierarchy) Enabled(b);
        }
        static void Enabled(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null) return;
            if (!mb.started && !mb.startQueued) { mb.startQueued = true; startQueue.Add(mb); }
            Call(Msgs(mb.GetType()).OnEnable, mb);
        }
        static void Disabled(Behaviour b, bool stopCoroutines)
        {
            var mb = b as MonoBehaviour;
            if (mb == null) return;
            Call(Msgs(mb.GetType()).OnDisable, mb);
            if (stopCoroutines) Scheduler.StopAll(mb);
        }

        static void ActivateTree(GameObject go)
        {
            if (!go.activeSelfFlag || go.destroyed) return;
            foreach (var c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c.destroyed) continue;
                if (!c.awoken) BecameActive(c);
                else { var b = c as Behaviour; if (b != null && b.enabledFlag) Enabled(b); }
            }
            foreach (var ch in go.transformRef.children.ToArray())
                if (go.activeInHierarchy) ActivateTree(ch.gameObjectRef);
        }
        static void DeactivateTree(GameObject go, bool top)
        {
            if ((!top && !go.activeSelfFlag) || go.destroyed) return;
            foreach (var c in go.components.ToArray())
            {
                var b = c as Behaviour;
                if (b != null && !b.destroyed && b.awoken && b.enabledFlag) Disabled(b, true);
            }
            foreach (var ch in go.transformRef.children.ToArray()) DeactivateTree(ch.gameObjectRef, false);
        }

        public static void SetActive(GameObject go, bool value)
        {
            if (go.destroyed || go.activeSelfFlag == value) return;
            bool was = go.activeInHierarchy;
            go.activeSelfFlag = value;
            if (!value) { if (was && !go.IsAsset) DeactivateTree(go, true); return; }
            if (value && go.activeInHierarchy && !go.IsAsset && suspend == 0) ActivateTree(go);
        }

        public static void SetEnabled(Behaviour b, bool value)
        {
            if (b.enabledFlag == value) return;
            b.enabledFlag = value;
            var go = b.gameObjectRef;
            if (b.destroyed || go == null || !b.awoken || go.IsAsset || !go.activeInHierarchy) return;
            if (value) Enabled(b); else Disabled(b, false);
        }

        public static void SetParent(Transform t, Transform p, bool worldPositionStays)
        {
            if (p == t.parentRef) return;
            if (p != null && p.IsChildOf(t)) { Debug.LogError("Cannot make a transform a child of itself or its children"); return; }
            var go = t.gameObjectRef;
            bool was = go.activeInHierarchy && !go.IsAsset;
            if (was && p != null && !(p.gameObjectRef.activeInHierarchy && !p.gameObjectRef.IsAsset)) DeactivateTree(go, true);
            t.Reparent(p, worldPositionStays);
            bool now = go.activeInHierarchy && !go.IsAsset;
            if (!was && now && suspend == 0) ActivateTree(go);
        }

        // ---- components ----
        static readonly Assembly engineAssembly = typeof(Runtime).Assembly;

        public static Component AddComponent(GameObject go, Type type)
        {
            if (go == null || go.destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (type == null || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent asking for invalid type");
                return null;
            }
            if (type == typeof(Transform)) return go.transformRef;
            if (type.IsAbstract || type.IsInterface || IsBaseClass(type))
            {
                Debug.LogError("Cannot add component of type '" + type.Name + "' because it is abstract.");
                return null;
            }
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && go.Find(type) != null)
            {
                Debug.LogError("Can't add component '" + type.Name + "' to " + go.name + " because such a component is already added to the game object!");
                return null;
            }
            Component c;
            Begin();
            try
            {
                foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                    foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                        if (req != null && go.Find(req) == null && !req.IsAbstract) AddComponent(go, req);
                c = Attach(go, type);
                if (c != null && go.placeholder) Fill(c);
            }
            finally { End(); }
            return c;
        }

        static bool IsBaseClass(Type t) { return t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour); }

        static Component Attach(GameObject go, Type type)
        {
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (Exception e) { LogException(e); return null; }
            c.gameObjectRef = go;
            go.components.Add(c);
            var mb = c as MonoBehaviour;
            if (mb != null) behaviours.Add(mb);
            var col = c as Collider; if (col != null) Physics.colliders.Add(col);
            var col2 = c as Collider2D; if (col2 != null) Physics2D.colliders.Add(col2);
            batch.Add(c);
            return c;
        }

        public static Component FindInChildren(GameObject go, Type type, bool includeInactive)
        {
            if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) return null;
            var c = go.Find(type);
            if (c != null) return c;
            foreach (var ch in go.transformRef.children)
            {
                c = FindInChildren(ch.gameObjectRef, type, includeInactive);
                if (c != null) return c;
            }
            return null;
        }
        public static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> into)
        {
            if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) return;
            foreach (var c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) into.Add(c);
            foreach (var ch in go.transformRef.children) CollectInChildren(ch.gameObjectRef, type, includeInactive, into);
        }

        // ---- frame phases ----
        public static void RunStarts()
        {
            for (int pass = 0; pass < 100 && startQueue.Count > 0; pass++)
            {
                var q = startQueue.ToArray();
                startQueue.Clear();
                foreach (var mb in q)
                {
                    mb.startQueued = false;
                    if (mb.destroyed || mb.started || mb.gameObjectRef.IsAsset || !mb.isActiveAndEnabled) continue;
                    mb.started = true;
                    var e = Call(Msgs(mb.GetType()).Start, mb) as IEnumerator;
                    if (e != null) Scheduler.Start(mb, e, "Start");
                }
            }
        }

        /// <summary>
        /// Updates and LateUpdates run in the order the behaviours were added to the list, oldest
        /// first; nothing here reads a script execution order such as DefaultExecutionOrder, which
        /// Unity honours.
        /// </summary>
        public static void RunUpdates(bool late)
        {
            int n = behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                var mb = behaviours[i];
                if (mb.destroyed || !mb.started || !mb.isActiveAndEnabled) continue;
                var s = Msgs(mb.GetType());
                var m = late ? s.LateUpdate : s.Update;
                if (m != null && !mb.gameObjectRef.IsAsset) Call(m, mb);
            }
        }

        public static void SendPause(bool paused)
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awoken && !mb.gameObjectRef.IsAsset && mb.gameObjectRef.activeInHierarchy)
                    Call(Msgs(mb.GetType()).OnApplicationPause, mb, paused);
        }

        public static void Compact()
        {
            behaviours.RemoveAll(b => b.destroyed);
            objects.RemoveAll(g => g.destroyed);
            Physics.colliders.RemoveAll(c => c.destroyed);
            Physics2D.colliders.RemoveAll(c => c.destroyed);
        }

        // ---- destruction ----
        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            pendingDestroy.Add(new PendingDestroy { obj = obj, due = Time.clock + t });
        }

        public static void ProcessDestroy()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                var due = pendingDestroy.FindAll(p => Time.clock >= p.due - 1e-5);
                if (due.Count == 0) return;
                pendingDestroy.RemoveAll(p => Time.clock >= p.due - 1e-5);
                foreach (var p in due) DestroyNow(p.obj);
            }
        }

        public static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            var go = obj as GameObject;
            var c = obj as Component;
            if (go != null) DestroyObject(go);
            else if (c is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (c != null) DestroyComponent(c);
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            var b = c as Behaviour;
            var go = c.gameObjectRef;
            if (b != null && b.awoken && b.enabledFlag && go.activeInHierarchy && !go.IsAsset) Disabled(b, true);
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                Scheduler.StopAll(mb);
                Scheduler.CancelInvoke(mb, null);
                if (mb.awoken) Call(Msgs(mb.GetType()).OnDestroy, mb);
            }
            c.destroyed = true;
            go.components.Remove(c);
        }

        static void DestroyObject(GameObject go)
        {
            if (go.destroyed) return;
            var all = new List<GameObject>();
            Collect(go, all);
            if (go.activeInHierarchy && !go.IsAsset) DeactivateTree(go, true);
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb == null || mb.destroyed) continue;
                    Scheduler.StopAll(mb);
                    Scheduler.CancelInvoke(mb, null);
                    if (mb.awoken) Call(Msgs(mb.GetType()).OnDestroy, mb);
                }
            foreach (var g in all)
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            var p = go.transformRef.parentRef;
            if (p != null) p.children.Remove(go.transformRef);
        }
        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var ch in go.transformRef.children) Collect(ch.gameObjectRef, into);
        }

        // A child placeholder stands in for a scene root, so it is lifted to the top level;
        // otherwise, as asked, the object's root survives.
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObjectRef;
            if (go == null || go.destroyed || go.IsAsset) return;
            if (go.transformRef.parentRef != null)
            {
                if (go.placeholder) go.transformRef.SetParent(null, true);
                else go = go.transformRef.root.gameObjectRef;
            }
            go.keepOnLoad = true;
        }

        public static void DestroyScene()
        {
            foreach (var go in Roots(false))
                if (!go.keepOnLoad) DestroyNow(go);
        }

        public static void Reset()
        {
            foreach (var go in Roots(false)) Safe(() => DestroyNow(go));
            foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); startQueue.Clear(); pendingDestroy.Clear();
            Physics.colliders.Clear(); Physics2D.colliders.Clear();
            Scheduler.Reset();
            suspend = 0; batch = new List<Component>(); fillDepth = 0;
        }

        // ---- Instantiate ----
        public static Object Instantiate(Object original, Transform parent, bool worldStays, Pose? pose)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject;
            if (srcGo == null && original is Component) srcGo = ((Component)original).gameObjectRef;
            if (srcGo == null)
            {
                var copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            Begin();
            try
            {
                var clone = CloneTree(srcGo, map);
                clone.name = srcGo.name + "(Clone)";
                var ct = clone.transformRef;
                if (pose.HasValue || (parent != null && worldStays))
                {
                    ct.localPosition = pose.HasValue ? pose.Value.position : srcGo.transformRef.position;
                    ct.localRotation = pose.HasValue ? pose.Value.rotation : srcGo.transformRef.rotation;
                    ct.localScale = srcGo.transformRef.lossyScale;
                    if (parent != null) ct.Reparent(parent, true);
                }
                else if (parent != null) ct.Reparent(parent, false);
                foreach (var kv in map)
                    if (kv.Key is Component && !(kv.Key is Transform)) CopyFields((Component)kv.Key, (Component)kv.Value, map);
            }
            finally { End(); }
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.activeSelfFlag = src.activeSelfFlag;
            go.layer = src.layer; go.tag = src.tag; go.placeholder = src.placeholder; go.unitRoot = src.unitRoot;
            map[src] = go;
            map[src.transformRef] = go.transformRef;
            go.transformRef.localPosition = src.transformRef.localPosition;
            go.transformRef.localRotation = src.transformRef.localRotation;
            go.transformRef.localScale = src.transformRef.localScale;
            foreach (var c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                var cc = Attach(go, c.GetType());
                if (cc == null) continue;
                map[c] = cc;
                if (c is Behaviour) ((Behaviour)cc).enabledFlag = ((Behaviour)c).enabledFlag;
            }
            foreach (var ch in src.transformRef.children.ToArray())
            {
                if (ch.destroyed) continue;
                var cgo = CloneTree(ch.gameObjectRef, map);
                cgo.transformRef.parentRef = go.transformRef;
                go.transformRef.children.Add(cgo.transformRef);
            }
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool builtin = t.Assembly == engineAssembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    try
                    {
                        if (builtin) { if (!f.IsInitOnly) f.SetValue(dst, CopyValue(f.GetValue(src), map, 0)); }
                        else if (IsSerialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
                    }
                    catch (Exception e) { LogException(e); }
                }
            }
        }
        static object Remap(object v, Dictionary<Object, Object> map)
        {
            var o = v as Object;
            Object r;
            return o != null && map.TryGetValue(o, out r) ? r : v;
        }
        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object) return Remap(v, map);
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            var arr = v as Array;
            if (arr != null)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            if (v is AnimationCurve) return new AnimationCurve(((AnimationCurve)v).keys);
            if (depth < 10 && IsSerializableType(t))
            {
                var n = NewInstance(t);
                foreach (var f in SerializedFields(t)) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
                return n;
            }
            return v;
        }
        static object NewInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return FormatterServices.GetUninitializedObject(t); }
        }

        // ---- Unity's serialization rules ----
        static readonly Dictionary<Type, bool> serializableTypes = new Dictionary<Type, bool>();
        static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();

        // Public or [SerializeField], not static/readonly/[NonSerialized], of a type Unity serializes.
        public static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return IsSerializableType(f.FieldType);
        }
        public static bool IsSerializableType(Type t)
        {
            bool r;
            if (serializableTypes.TryGetValue(t, out r)) return r;
            serializableTypes[t] = false;   // guards recursion
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) r = true;
            else if (t.IsArray) r = t.GetArrayRank() == 1 && !IsContainer(t.GetElementType()) && IsSerializableType(t.GetElementType());
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) r = !IsContainer(t.GetGenericArguments()[0]) && IsSerializableType(t.GetGenericArguments()[0]);
            else if (typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType || t.IsAbstract || t.IsInterface || t.IsPointer) r = false;
            else if (t.Assembly == engineAssembly) r = t.IsValueType || t == typeof(AnimationCurve);
            else if (t.Assembly == typeof(object).Assembly || t.Assembly == typeof(Uri).Assembly) r = false;
            else r = t.IsDefined(typeof(SerializableAttribute), false);
            serializableTypes[t] = r;
            return r;
        }
        static bool IsContainer(Type t) { return t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)); }
        public static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] r;
            if (serializedFields.TryGetValue(type, out r)) return r;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t.Assembly != engineAssembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) list.Add(f);
            return serializedFields[type] = list.ToArray();
        }

        // ---- placeholders ----
        // Fills a new component on a placeholder object: null GameObject/Transform/component fields get an
        // ancestor's component of that type or a child named after the field; containers become empty.
        static void Fill(Component c)
        {
            if (fillDepth >= MaxFillDepth) return;
            fillDepth++;
            try { FillObject(c, c.GetType(), c.gameObjectRef); }
            finally { fillDepth--; }
        }
        static void FillObject(object obj, Type type, GameObject host)
        {
            foreach (var f in SerializedFields(type))
            {
                try
                {
                    var ft = f.FieldType;
                    var v = f.GetValue(obj);
                    if (v != null && !(ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && !IsContainer(ft) && ft != typeof(string))) continue;
                    if (ft == typeof(string)) f.SetValue(obj, "");
                    else if (ft.IsArray) f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (IsContainer(ft)) f.SetValue(obj, Activator.CreateInstance(ft));
                    else if (ft == typeof(GameObject)) f.SetValue(obj, PlaceholderChild(host, f.Name));
                    else if (ft == typeof(Transform)) f.SetValue(obj, PlaceholderChild(host, f.Name).transformRef);
                    else if (typeof(Component).IsAssignableFrom(ft))
                    {
                        if (ft.IsAbstract || IsBaseClass(ft)) continue;
                        Component found = null;
                        for (var t = host.transformRef; t != null && found == null; t = t.parentRef) found = t.gameObjectRef.Find(ft);
                        if (found == null)
                        {
                            var child = PlaceholderChild(host, f.Name);
                            found = child.Find(ft) ?? AddComponent(child, ft);
                        }
                        f.SetValue(obj, found);
                    }
                    else if (!typeof(Object).IsAssignableFrom(ft) && fillDepth < MaxFillDepth)
                    {
                        // a [Serializable] class: Unity never leaves it null; fill its fields on the same object
                        if (v == null) { v = NewInstance(ft); f.SetValue(obj, v); }
                        fillDepth++;
                        try { FillObject(v, ft, host); } finally { fillDepth--; }
                    }
                }
                catch (Exception e) { LogException(e); }
            }
        }

        public static GameObject PlaceholderChild(GameObject host, string name)
        {
            foreach (var ch in host.transformRef.children)
                if (!ch.destroyed && ch.name == name) return ch.gameObjectRef;
            var go = new GameObject(name);
            go.placeholder = true;
            go.layer = host.layer;
            go.transformRef.Reparent(host.transformRef, false);
            ApplyPrefabComponents(go);
            return go;
        }

        // GetComponent / GetComponentInChildren on a placeholder: add the concrete component asked for,
        // unless the game only ever adds that type itself.
        public static Component MakeMissing(GameObject go, Type type)
        {
            // Unity's GetComponent never adds anything and gives null for an absent component;
            // here null comes back only for a destroyed object, a type that is not a concrete,
            // non-base component, or a type the game adds itself.
            if (go.destroyed || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || IsBaseClass(type) || AddedByGame(type)) return null;
            return AddComponent(go, type);
        }

        // A type the game's code adds with AddComponent<T>() and no inspector field of its classes holds:
        // no scene or prefab carries one (e.g. the AI the room adds to other players' avatars only).
        static readonly Dictionary<Assembly, HashSet<Type>> addedByGame = new Dictionary<Assembly, HashSet<Type>>();
        static bool AddedByGame(Type type)
        {
            var asm = type.Assembly;
            if (asm == engineAssembly) return false;
            HashSet<Type> set;
            if (!addedByGame.TryGetValue(asm, out set))
            {
                set = addedByGame[asm] = new HashSet<Type>();
                for (int i = 1; ; i++)      // the generic method instances the assembly calls
                {
                    MethodBase m;
                    try { m = asm.ManifestModule.ResolveMethod(0x2B000000 | i); }
                    catch (ArgumentOutOfRangeException) { break; }
                    catch (ArgumentException) { continue; }
                    if (m.DeclaringType == typeof(GameObject) && m.Name == "AddComponent") set.Add(m.GetGenericArguments()[0]);
                }
                foreach (var t in asm.GetTypes())
                    if (!t.ContainsGenericParameters)
                        foreach (var f in SerializedFields(t))
                        {
                            var ft = f.FieldType;
                            set.Remove(ft.IsArray ? ft.GetElementType() : ft.IsGenericType ? ft.GetGenericArguments()[0] : ft);
                        }
            }
            return set.Contains(type);
        }

        /// <summary>
        /// Components come from Engine.PrefabComponents, looked up by hierarchy path, not from
        /// serialized asset data as in Unity; a path is tried only at a unit root or the top of the
        /// hierarchy.
        /// </summary>
        public static void ApplyPrefabComponents(GameObject go)
        {
            var table = Engine.PrefabComponents;
            if (table == null || table.Count == 0) return;
            Type[] types = null;
            var path = "";
            for (var t = go.transformRef; t != null; t = t.parentRef)
            {
                var n = t.name;
                while (n.EndsWith("(Clone)")) n = n.Substring(0, n.Length - 7);
                path = path.Length == 0 ? n : n + "/" + path;
                // Example: an object "Enemy(Clone)" with no unitRoot flag under the root "Level"
                // builds "Enemy" and skips the lookup, then at "Level" builds "Level/Enemy" and
                // looks that up.
                if ((t.gameObjectRef.unitRoot || t.parentRef == null) && table.TryGetValue(path, out types)) break;
            }
            if (types == null) return;
            foreach (var type in types)
                if (type != null && go.Find(type) == null) AddComponent(go, type);
        }

        // A prefab asset: not in the scene, no lifecycle, named after the last segment of its path.
        public static GameObject MakePrefab(string name)
        {
            // Unlike a Unity prefab loaded from an asset file, this is an empty object whose
            // components come only from the path table and from placeholder filling.
            var go = new GameObject(name);
            go.assetFlag = true;
            go.placeholder = true;
            go.unitRoot = true;
            ApplyPrefabComponents(go);
            return go;
        }

        // A scene root: one per controller type, filled as a placeholder.
        public static GameObject MakeSceneRoot(Type type)
        {
            var go = new GameObject(type.Name);
            go.placeholder = true;
            go.unitRoot = true;
            Begin();
            try
            {
                ApplyPrefabComponents(go);      // as for prefabs: the path's components first, then the one asked for
                if (go.Find(type) == null) AddComponent(go, type);
            }
            finally { End(); }
            return go;
        }

        // ---- messages ----
        public static void SendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            if (!Deliver(go, name, value, hasValue) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }
        public static void Broadcast(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            var all = new List<GameObject>();
            Collect(go, all);
            bool any = false;
            foreach (var g in all) any |= Deliver(g, name, value, hasValue);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + name + " has no receiver!");
        }
        public static void Upwards(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            bool any = false;
            for (var t = go.transformRef; t != null; t = t.parentRef) any |= Deliver(t.gameObjectRef, name, value, hasValue);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + name + " has no receiver!");
        }
        static bool Deliver(GameObject go, string name, object value, bool hasValue)
        {
            if (go.destroyed || !go.activeInHierarchy) return false;
            bool received = false;
            foreach (var c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                var m = hasValue ? (Messages.Find(mb.GetType(), name, 1) ?? Messages.Find(mb.GetType(), name, 0))
                                 : (Messages.Find(mb.GetType(), name, 0) ?? Messages.Find(mb.GetType(), name, 1));
                if (m == null) continue;
                received = true;
                var ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    var pt = ps[0].ParameterType;
                    var arg = value;
                    if (arg == null && pt.IsValueType) arg = Activator.CreateInstance(pt);
                    if (arg != null && !pt.IsInstanceOfType(arg))
                    {
                        Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + "\nCalling function " + name + " with no parameters but the function requires 1.");
                        continue;
                    }
                    args = new[] { arg };
                }
                Messages.Invoke(m, mb, args ?? new object[0]);
            }
            return received;
        }
    }
}
