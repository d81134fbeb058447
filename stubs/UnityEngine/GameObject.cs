// Part of the engine stand-in: a plain replacement for Unity's runtime, without drawing.
// GameObject: components, active flags, lookups by name and path, messages.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool assetFlag;        // a prefab asset root (Resources / AssetBundle): no lifecycle, not in the scene
        internal bool placeholder;      // made by the engine in place of a scene or prefab object
        internal bool keepOnLoad;       // root survives scene loads (DontDestroyOnLoad)
        internal bool unitRoot;         // root of a placeholder prefab or scene root (paths for Engine.PrefabComponents start here)
        internal readonly Transform transformRef;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transformRef = new Transform();
            transformRef.gameObjectRef = this;
            this.components.Add(transformRef);
            Runtime.Register(this);
            if (components != null)
                foreach (var t in components) AddComponent(t);
        }

        public Transform transform { get { return transformRef; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is stored here; Unity only accepts layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is stored and compared here, so CompareTag and the tag lookups below simply
        /// match nothing for an unknown tag; Unity requires tags defined in the Tag Manager and
        /// raises an error for undefined ones.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool isStatic { get; set; }
        public bool CompareTag(string t) { return tag == t; }
        /// <summary>
        /// This always gives the active scene; in Unity it is the scene the object belongs to, such
        /// as the DontDestroyOnLoad scene for kept objects.
        /// </summary>
        public Scene scene { get { return SceneManager.GetActiveScene(); } }

        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (var t = transformRef; t != null; t = t.parentRef)
                    if (!t.gameObjectRef.activeSelfFlag) return false;
                return true;
            }
        }
        public void SetActive(bool value) { Runtime.SetActive(this, value); }

        // A prefab asset or anything under one.
        internal bool IsAsset { get { return transformRef.root.gameObjectRef.assetFlag; } }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return Runtime.AddComponent(this, componentType); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            var c = Find(type);
            // On a placeholder object a missing component is produced by Runtime.MakeMissing
            // instead of null; Unity returns null when no component of that type is attached.
            if (c == null && placeholder) c = Runtime.MakeMissing(this, type);
            return c;
        }
        public Component GetComponent(string type)
        {
            foreach (var c in components) if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }
        internal Component Find(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>() { return Runtime.Cast<T>(GetComponents(typeof(T))); }
        public Component[] GetComponents(Type type)
        {
            var r = new List<Component>();
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) r.Add(c);
            return r.ToArray();
        }
        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var found = Runtime.FindInChildren(this, type, includeInactive);
            // As in GetComponent, a placeholder gets a component from Runtime.MakeMissing where
            // Unity would return null.
            if (found == null && placeholder) found = Runtime.MakeMissing(this, type);
            return found;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Runtime.Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var r = new List<Component>();
            Runtime.CollectInChildren(this, type, includeInactive, r);
            return r.ToArray();
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            for (var t = transformRef; t != null; t = t.parentRef)
            {
                if (!t.gameObjectRef.activeInHierarchy) continue;
                var c = t.gameObjectRef.Find(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var r = new List<T>();
            for (var t = transformRef; t != null; t = t.parentRef)
                if (includeInactive || t.gameObjectRef.activeInHierarchy) r.AddRange(t.gameObjectRef.GetComponents<T>());
            return r.ToArray();
        }

        public void SendMessage(string methodName) { Runtime.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { Runtime.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { Runtime.SendMessage(this, methodName, null, false, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Runtime.SendMessage(this, methodName, value, true, options); }
        public void BroadcastMessage(string methodName) { Runtime.Broadcast(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { Runtime.Broadcast(this, methodName, parameter, true, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { Runtime.Broadcast(this, methodName, null, false, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Runtime.Broadcast(this, methodName, parameter, true, options); }
        public void SendMessageUpwards(string methodName) { Runtime.Upwards(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { Runtime.Upwards(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { Runtime.Upwards(this, methodName, null, false, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { Runtime.Upwards(this, methodName, value, true, options); }

        // By name ("Name") or path ("A/B", "/Root/B"), among active scene objects.
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var go in Runtime.LiveObjects())
            {
                if (go.IsAsset || !go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                var t = go.transformRef;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parentRef;
                    ok = t != null && t.name == parts[i];
                }
                if (ok && rooted && t.parentRef != null) ok = false;
                if (ok) return go;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            var all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var r = new List<GameObject>();
            foreach (var go in Runtime.LiveObjects())
                if (!go.IsAsset && go.activeInHierarchy && go.tag == tag) r.Add(go);
            return r.ToArray();
        }
    }
}
