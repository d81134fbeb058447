// Part of the engine stand-in: a plain replacement for Unity's runtime, without drawing.
// Application, SystemInfo, Screen and Input with fixed stand-in values; Debug printing to stdout;
// AndroidJavaObject/Class handing calls to Engine.JavaClasses; the IMGUI surface (draws nothing).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage { English = 10, Japanese = 22, Korean = 23, Chinese = 6, Unknown = 42 }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }
    public enum NPOTSupport { None = 0, Restricted = 1, Full = 2 }

    public sealed class Application
    {
        /// <summary>
        /// Unlike Unity, which reports the platform the player actually runs on, this stub always
        /// answers Android, so code that branches on the platform always takes its Android path.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return true; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get { return true; } }
        public static bool runInBackground { get; set; }
        public static string version { get { return Engine.AppVersion ?? "1.0.0"; } }
        public static string identifier { get { return "jp.standin.game"; } }
        public static string productName { get { return "StandIn"; } }
        public static string companyName { get { return "StandIn"; } }
        public static string unityVersion { get { return "2018.4.0f1"; } }
        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static string persistentDataPath { get { return Folder("persistent"); } }
        public static string temporaryCachePath { get { return Folder("cache"); } }
        public static string dataPath { get { return Folder("data"); } }
        public static string streamingAssetsPath { get { return Folder("streaming"); } }
        /// <summary>
        /// Each of these paths is a subfolder of Engine.DataFolder, or of the working directory
        /// when that is null, and it is created on every read. Unity's paths are set by the
        /// platform.
        /// </summary>
        static string Folder(string sub)
        {
            var p = Path.Combine(Engine.DataFolder ?? ".", sub);
            Directory.CreateDirectory(p);
            return p;
        }
        /// <summary>
        /// Only prints the URL; Unity would hand it to the system browser or another app.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
        /// <summary>
        /// Unity ends the player here. This stub only prints and sets Engine.QuitRequested, so the
        /// caller keeps running until the engine loop checks that flag.
        /// </summary>
        public static void Quit() { Console.WriteLine("Application.Quit"); Engine.QuitRequested = true; }
    }

    public sealed class SystemInfo
    {
        public const string unsupportedIdentifier = "n/a";
        public static string deviceModel { get { return "StandIn Phone"; } }
        public static string deviceName { get { return "StandIn"; } }
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
        public static string deviceUniqueIdentifier { get { return "00000000-standin-0000-0000-000000000001"; } }
        public static string operatingSystem { get { return "Android OS 9 / API-28"; } }
        public static int systemMemorySize { get { return 3072; } }
        public static int processorCount { get { return 8; } }
        public static string processorType { get { return "ARMv7 VFPv3 NEON"; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static string graphicsDeviceName { get { return "StandIn GPU"; } }
        public static Rendering.GraphicsDeviceType graphicsDeviceType { get { return Rendering.GraphicsDeviceType.OpenGLES3; } }
        public static string graphicsDeviceVendor { get { return "StandIn"; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static string graphicsDeviceVersion { get { return "OpenGL ES 3.0"; } }
        public static int graphicsMemorySize { get { return 512; } }
        public static int graphicsShaderLevel { get { return 35; } }
        public static int maxTextureSize { get { return 4096; } }
        public static NPOTSupport npotSupport { get { return NPOTSupport.Full; } }
        public static int supportedRenderTargetCount { get { return 4; } }
        public static bool supports3DTextures { get { return true; } }
        public static bool supportsAccelerometer { get { return true; } }
        public static bool supportsComputeShaders { get { return false; } }
        public static bool supportsGyroscope { get { return true; } }
        public static bool supportsImageEffects { get { return true; } }
        public static bool supportsInstancing { get { return false; } }
        public static bool supportsLocationService { get { return true; } }
        public static bool supportsRenderToCubemap { get { return true; } }
        public static bool supportsShadows { get { return true; } }
        public static bool supportsSparseTextures { get { return false; } }
        public static bool supportsVibration { get { return true; } }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public sealed class Screen
    {
        /// <summary>
        /// The screen is a fixed 640 by 1136 portrait surface, while Unity reports the real window
        /// size. safeArea below is this whole rectangle, so no notch inset ever applies.
        /// </summary>
        public static int width { get { return 640; } }
        public static int height { get { return 1136; } }
        public static float dpi { get { return 326f; } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool fullScreen { get; set; } = true;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static Rect safeArea { get { return new Rect(0, 0, width, height); } }
        /// <summary>
        /// Ignores its arguments, so width and height never change; in Unity this changes the
        /// resolution.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, End = 279, Mouse0 = 323, Mouse1 = 324 }

    // Fed by Engine.Touch: each queued touch is Began in one frame and Ended in the next.
    public sealed class Input
    {
        static readonly Queue<Vector2> queued = new Queue<Vector2>();
        static Touch[] current = new Touch[0];
        static Vector2 last;
        static bool down, up;

        internal static void Queue(Vector2 p) { queued.Enqueue(p); }
        internal static void Reset() { queued.Clear(); current = new Touch[0]; down = up = false; last = Vector2.zero; }
        internal static void BeginFrame()
        {
            down = up = false;
            if (current.Length > 0 && current[0].phase == TouchPhase.Began)
            {
                current = new[] { new Touch { fingerId = 0, position = last, rawPosition = last, tapCount = 1, phase = TouchPhase.Ended, deltaTime = Time.deltaTime } };
                up = true;
            }
            else if (queued.Count > 0)
            {
                last = queued.Dequeue();
                current = new[] { new Touch { fingerId = 0, position = last, rawPosition = last, tapCount = 1, phase = TouchPhase.Began, deltaTime = Time.deltaTime } };
                down = true;
            }
            else current = new Touch[0];
        }

        public static int touchCount { get { return current.Length; } }
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= current.Length) throw new ArgumentException("Index out of bounds.");
            return current[index];
        }
        public static bool touchSupported { get { return true; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get { return last; } }
        /// <summary>
        /// Because each queued tap is Began in one frame and Ended in the next, the button counts
        /// as held only in the Began frame. Unity reports it held for as long as the finger stays
        /// down.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && current.Length > 0 && current[0].phase == TouchPhase.Began; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        /// <summary>
        /// No key is ever pressed here, so the three key queries are always false. In Unity the
        /// Escape key reports the Android back button.
        /// </summary>
        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool anyKey { get { return current.Length > 0; } }
        public static bool anyKeyDown { get { return down; } }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    // Prints to stdout like Unity's console. (The game's own global Debug class shadows this one.)
    public sealed class Debug
    {
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { Console.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { Runtime.LogException(exception); }
        public static void LogException(Exception exception, Object context) { Runtime.LogException(exception); }
        public static void Assert(bool condition) { if (!condition) Console.WriteLine("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Console.WriteLine("Assertion failed: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void Break() { }
    }

    // Calls go to Engine.JavaClasses[className](method, args): Call/CallStatic pass the method name,
    // the constructor "<init>", Get/GetStatic "get:" + field and Set/SetStatic "set:" + field.
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Send("<init>", args);
        }
        /// <summary>
        /// A class with no handler in Engine.JavaClasses gives null, and an exception from a
        /// handler is logged and also gives null. Unity instead throws an AndroidJavaException for
        /// a missing Java class or method.
        /// </summary>
        protected object Send(string method, object[] args)
        {
            Func<string, object[], object> handler;
            if (className == null || Engine.JavaClasses == null || !Engine.JavaClasses.TryGetValue(className, out handler) || handler == null) return null;
            try { return handler(method, args ?? new object[0]); }
            catch (Exception e) { Runtime.LogException(e); return null; }
        }
        /// <summary>
        /// A result that cannot be converted to T becomes default(T) instead of throwing, so a
        /// wrong return type quietly reads as 0, false or null.
        /// </summary>
        static T As<T>(object v)
        {
            if (v is T) return (T)v;
            if (v == null) return default(T);
            try { return (T)Convert.ChangeType(v, typeof(T)); } catch { return default(T); }
        }
        public void Call(string methodName, params object[] args) { Send(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return As<T>(Send(methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { Send(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return As<T>(Send(methodName, args)); }
        public T Get<T>(string fieldName) { return As<T>(Send("get:" + fieldName, null)); }
        public T GetStatic<T>(string fieldName) { return As<T>(Send("get:" + fieldName, null)); }
        public void Set<T>(string fieldName, T val) { Send("set:" + fieldName, new object[] { val }); }
        public void SetStatic<T>(string fieldName, T val) { Send("set:" + fieldName, new object[] { val }); }
        /// <summary>
        /// Does nothing here. In Unity, Dispose releases the Java-side reference.
        /// </summary>
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class GUIStyle { }
    public class GUIContent { public GUIContent(string text) { } }
    public sealed class GUILayoutOption { }
    /// <summary>
    /// The IMGUI calls draw nothing. Button always returns false and SelectionGrid returns the
    /// selection it was given, so windows and buttons built on them can never be clicked.
    /// </summary>
    public class GUI
    {
        public delegate void WindowFunction(int id);
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return clientRect; }
        public static bool Button(Rect position, string text) { return false; }
        public static void Label(Rect position, string text) { }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
        public static void EndScrollView() { }
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) { return selected; }
        public static void DragWindow() { }
        public static void DragWindow(Rect position) { }
    }
    public class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
    }
    public class GUIUtility
    {
        /// <summary>
        /// A plain string held in memory rather than the system clipboard; it starts empty and
        /// gives back whatever was last set.
        /// </summary>
        public static string systemCopyBuffer { get; set; } = "";
        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) { }
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { OpenGLES2 = 8, OpenGLES3 = 11, Metal = 16, Vulkan = 21, Null = 4 }
}

namespace UnityEngine.Profiling
{
    public sealed class Profiler
    {
        public static long GetMonoUsedSizeLong() { return GC.GetTotalMemory(false); }
        /// <summary>
        /// The heap and reserved figures are simply twice the managed bytes that the GC reports,
        /// not sizes taken from an engine allocator.
        /// </summary>
        public static long GetMonoHeapSizeLong() { return GC.GetTotalMemory(false) * 2; }
        public static long GetTotalAllocatedMemoryLong() { return GC.GetTotalMemory(false); }
        public static long GetTotalReservedMemoryLong() { return GC.GetTotalMemory(false) * 2; }
        public static void BeginSample(string name) { }
        public static void EndSample() { }
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception { public AssertionException(string message, string userMessage) : base(message + " " + userMessage) { } }
    /// <summary>
    /// These checks always run and throw by default. In Unity, calls to these Assert methods are
    /// compiled out of non-development builds, and isDebugBuild reports false here.
    /// </summary>
    public static class Assert
    {
        public static bool raiseExceptions = true;
        static void Fail(string what, string message)
        {
            if (raiseExceptions) throw new AssertionException("Assertion failure. " + what, message);
            Console.WriteLine("Assertion failure. " + what + " " + message);
        }
        public static void IsTrue(bool condition) { IsTrue(condition, null); }
        public static void IsTrue(bool condition, string message) { if (!condition) Fail("Value was False", message); }
        public static void IsFalse(bool condition) { IsFalse(condition, null); }
        public static void IsFalse(bool condition, string message) { if (condition) Fail("Value was True", message); }
        public static void IsNull(object value) { IsNull(value, null); }
        public static void IsNull(object value, string message) { var o = value as Object; if (o != null || (!(value is Object) && value != null)) Fail("Value was not Null", message); }
        public static void IsNotNull(object value) { IsNotNull(value, null); }
        public static void IsNotNull(object value, string message) { var o = value as Object; if ((value is Object) ? o == null : value == null) Fail("Value was Null", message); }
        public static void AreEqual<T>(T expected, T actual) { AreEqual(expected, actual, null); }
        public static void AreEqual<T>(T expected, T actual, string message) { if (!EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are not equal. Expected: " + expected + " == " + actual, message); }
        public static void AreNotEqual<T>(T expected, T actual) { AreNotEqual(expected, actual, null); }
        public static void AreNotEqual<T>(T expected, T actual, string message) { if (EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are equal. " + expected + " != " + actual, message); }
    }
}
