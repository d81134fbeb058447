/*
 * Replaces UnityEngine.Debug for code that can see this global-namespace class, so calls to Log,
 * LogWarning, LogError, DrawLine and Assert land here and do nothing. isDebugBuild still passes
 * through Unity's real value.
 */
using UnityEngine;

/// <summary>
/// UnityEngine.Debugの代替（出力は無効化されている）
/// </summary>
public static class Debug
{
    /// <summary>
    /// デバッグビルドかどうか
    /// </summary>
    public static bool isDebugBuild {
        get {
            return UnityEngine.Debug.isDebugBuild;
        }
    }

    /// <summary>
    /// The arguments are ignored, but the caller still evaluates them, so any string building in a
    /// call still runs.
    /// </summary>
    public static void Log (object message) {
    }

    public static void Log (object message, UnityEngine.Object context) {
    }

    public static void LogWarning (object message) {
    }

    public static void LogWarning (object message, UnityEngine.Object context) {
    }

    public static void LogError (object message) {
    }

    public static void LogError (object message, UnityEngine.Object context) {
    }

    public static void DrawLine (Vector3 start, Vector3 end, Color color) {
    }

    public static void Assert (bool condition) {
    }
}
