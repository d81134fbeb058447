// Part of the engine stand-in: a plain replacement for Unity's runtime, without drawing.
// The host API: what the Player program and the tests use to configure the engine and run frames.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static string DataFolder = Path.Combine(Path.GetTempPath(), "UnityStandIn");   // PlayerPrefs.txt and persistentDataPath live here
        public static List<string> ResourceFolders = new List<string>();                     // where Resources.Load finds text assets
        public static Dictionary<string, Type[]> Scenes = new Dictionary<string, Type[]>();   // scene name -> root controller types
        public static Dictionary<string, Type[]> PrefabComponents = new Dictionary<string, Type[]>(); // placeholder path -> extra component types
        public static Dictionary<string, Func<string, object[], object>> JavaClasses = new Dictionary<string, Func<string, object[], object>>();
        public static string AppVersion = "1.0.0";
        public static Func<WebRequest, WebResponse> Web;      // answers every WWW / UnityWebRequest / LoadFromCacheOrDownload
        public static bool QuitRequested;                     // set by Application.Quit

        public class WebRequest
        {
            public string Url;
            public string Method;                       // "GET" or "POST"
            public Dictionary<string, string> Fields = new Dictionary<string, string>();
            public Dictionary<string, byte[]> Binaries = new Dictionary<string, byte[]>();
            public Dictionary<string, string> Headers = new Dictionary<string, string>();
            public byte[] Body;
        }
        public class WebResponse
        {
            public string Text;                         // when null, Bytes read as UTF-8
            public byte[] Bytes;
            public string Error;
            public Dictionary<string, string> Headers;
            public int Status = 200;
        }

        // Destroys everything now (OnDisable/OnDestroy run), forgets assets, pending work and the PlayerPrefs
        // cache (re-read from the file), sets time to 0 and the scene to none. The tables above stay.
        public static void Reset()
        {
            Runtime.Reset();
            SceneManager.Reset();
            WebQueue.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Input.Reset();
            Time.Reset();
            Application.targetFrameRate = -1;
            Random.InitState(0);
            RenderTexture.active = null;
            GUIUtility.systemCopyBuffer = "";
            QuitRequested = false;
        }

        public static void LoadScene(string name) { SceneManager.LoadScene(name); }

        public static void Frame()
        {
            Time.inFrame = true;
            try
            {
                SceneManager.ApplyPending();
                Input.BeginFrame();
                Runtime.RunStarts();
                WebQueue.RunDue();
                Runtime.RunUpdates(false);
                Scheduler.RunCoroutines(false);
                Scheduler.RunInvokes();
                Runtime.RunUpdates(true);
                Time.inEndOfFrame = true;
                Scheduler.RunCoroutines(true);
                Time.inEndOfFrame = false;
                Runtime.ProcessDestroy();
                Runtime.Compact();
            }
            catch (Exception e) { Runtime.LogException(e); }
            finally
            {
                Time.inFrame = Time.inEndOfFrame = false;
                Time.Advance();
            }
        }

        // Runs frames until that much virtual (unscaled) time has passed.
        public static void Run(float seconds)
        {
            double until = Time.realClock + seconds - 1e-6;
            while (Time.realClock < until) Frame();
        }

        public static IList<GameObject> RootObjects()
        {
            return Runtime.Roots(false).FindAll(g => g.activeSelfFlag);
        }

        // Names from a root down, joined with '/'; an all-active match is preferred over one through inactive objects.
        public static GameObject FindPath(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var parts = path.Trim('/').Split('/');
            GameObject any = null;
            foreach (var root in Runtime.Roots(false))
            {
                var hit = Walk(root.transformRef, parts, 0, ref any);
                if (hit != null) return hit;
            }
            return any;
        }
        static GameObject Walk(Transform t, string[] parts, int i, ref GameObject any)
        {
            if (t.name != parts[i]) return null;
            if (i == parts.Length - 1)
            {
                if (t.gameObjectRef.activeInHierarchy) return t.gameObjectRef;
                if (any == null) any = t.gameObjectRef;
                return null;
            }
            foreach (var c in t.children)
            {
                var hit = Walk(c, parts, i + 1, ref any);
                if (hit != null) return hit;
            }
            return null;
        }

        // A touch at a screen point: Began in the next frame, Ended in the one after.
        public static void Touch(float x, float y) { Input.Queue(new Vector2(x, y)); }
        public static void SendApplicationPause(bool paused) { Runtime.SendPause(paused); }
        public static bool IsPlaceholder(GameObject go) { return go != null && go.placeholder; }
    }
}
