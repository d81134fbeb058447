// Part of the engine stand-in: a plain replacement for Unity's runtime, without drawing.
// Scenes: a scene is the set of root controller types the host lists in Engine.Scenes; loading takes
// effect at the start of the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly string sceneName;
        readonly int index;
        internal Scene(string name, int index) { sceneName = name; this.index = index; }
        public string name { get { return sceneName ?? ""; } }
        public int buildIndex { get { return sceneName == null ? -1 : index; } }
        public string path { get { return sceneName == null ? "" : "Assets/Scenes/" + sceneName + ".unity"; } }
        public bool isLoaded { get { return sceneName != null; } }
        public bool IsValid() { return sceneName != null; }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public GameObject[] GetRootGameObjects()
        {
            var r = new List<GameObject>();
            if (sceneName == null) return r.ToArray();
            foreach (var go in Runtime.Roots(false)) if (!go.keepOnLoad) r.Add(go);
            return r.ToArray();
        }
        public static bool operator ==(Scene a, Scene b) { return a.sceneName == b.sceneName; }
        public static bool operator !=(Scene a, Scene b) { return !(a == b); }
        public override bool Equals(object o) { return o is Scene && this == (Scene)o; }
        public override int GetHashCode() { return (sceneName ?? "").GetHashCode(); }
    }

    public static class SceneManager
    {
        static Scene active;
        static string pending;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        public static Scene GetActiveScene() { return active; }
        /// <summary>
        /// Counts at most one scene, since this stub keeps only the active scene; Unity counts
        /// every loaded scene, including additively loaded ones.
        /// </summary>
        public static int sceneCount { get { return active.IsValid() ? 1 : 0; } }
        public static int sceneCountInBuildSettings { get { return Engine.Scenes == null ? 0 : Engine.Scenes.Count; } }

        public static void LoadScene(string sceneName) { Request(sceneName); }
        /// <summary>
        /// The mode is ignored here, so Additive replaces the current scene just as Single does;
        /// Unity keeps the loaded scenes and adds the new one beside them.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Request(sceneName); }
        public static void LoadScene(int sceneBuildIndex)
        {
            var names = new List<string>(Engine.Scenes.Keys);
            if (sceneBuildIndex < 0 || sceneBuildIndex >= names.Count) { Debug.LogError("Scene with build index " + sceneBuildIndex + " is not in the build"); return; }
            Request(names[sceneBuildIndex]);
        }
        // Done when the load takes effect at the start of the next frame.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Request(sceneName);
            var op = new AsyncOperation { done = pending == null };
            if (!op.done) pendingOps.Add(op);
            return op;
        }
        static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();

        static void Request(string name)
        {
            if (name == null || Engine.Scenes == null || !Engine.Scenes.ContainsKey(name))
            {
                Console.WriteLine("Scene '" + name + "' is not in the build");
                return;
            }
            pending = name;
        }

        internal static void Reset() { active = default(Scene); pending = null; sceneLoaded = null; sceneUnloaded = null; pendingOps.Clear(); }

        // Start of a frame: destroy the old scene's roots (not the DontDestroyOnLoad ones), make the new roots.
        internal static void ApplyPending()
        {
            if (pending == null) return;
            var name = pending;
            pending = null;
            var old = active;
            Runtime.DestroyScene();
            if (old.IsValid() && sceneUnloaded != null) Raise(sceneUnloaded, old);
            active = new Scene(name, new List<string>(Engine.Scenes.Keys).IndexOf(name));
            Time.levelLoadClock = Time.clock;
            Runtime.Begin();
            try
            {
                foreach (var type in Engine.Scenes[name])
                    if (type != null) Runtime.MakeSceneRoot(type);
            }
            finally { Runtime.End(); }
            if (sceneLoaded != null)
                foreach (Action<Scene, LoadSceneMode> h in sceneLoaded.GetInvocationList())
                    Runtime.Safe(() => h(active, LoadSceneMode.Single));
            var ops = pendingOps.ToArray();
            pendingOps.Clear();
            foreach (var op in ops) op.Finish();
        }
        static void Raise(Action<Scene> e, Scene s)
        {
            foreach (Action<Scene> h in e.GetInvocationList()) Runtime.Safe(() => h(s));
        }
    }
}
