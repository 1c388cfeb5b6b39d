/*
 * A static Debug class in the global namespace that forwards to UnityEngine.Debug, so unqualified
 * Debug calls from global-namespace code resolve here instead. The plain Log, LogError and
 * LogWarning methods add the HR separator to each message. The Format and Exception variants pass
 * through unchanged. The Conditional attributes are checked at each call site, so a call and its
 * argument expressions disappear entirely unless the caller defines UNITY_EDITOR or LOG.
 */
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Internal;

public static class Debug
{
    /// <summary>
    /// Appended after each plain message, so console entries are separated by blank lines and a
    /// dashed rule.
    /// </summary>
    public const string HR = "\n\n-------------------------------------------------------------------------------";

    /// <summary>
    /// Not conditional, so this property stays callable in every build.
    /// </summary>
    public static bool isDebugBuild { get { return UnityEngine.Debug.isDebugBuild; } }

    [Conditional("UNITY_EDITOR"), Conditional("LOG")]
    public static void Log(object message)
    {
        // A null message throws NullReferenceException here, because ToString is called before
        // Unity sees it.
        UnityEngine.Debug.Log(message.ToString() + HR);
    }

    [Conditional("UNITY_EDITOR"), Conditional("LOG")]
    public static void Log(object message, Object context)
    {
        // The context object is passed through so that selecting the console entry highlights it
        // in the editor.
        UnityEngine.Debug.Log(message.ToString() + HR, context);
    }

    [Conditional("UNITY_EDITOR"), Conditional("LOG")]
    public static void LogError(object message)
    {
        UnityEngine.Debug.LogError(message.ToString() + HR);
    }

    [Conditional("UNITY_EDITOR"), Conditional("LOG")]
    public static void LogError(object message, Object context)
    {
        UnityEngine.Debug.LogError(message.ToString() + HR, context);
    }


    [Conditional("UNITY_EDITOR"), Conditional("LOG")]
    public static void LogWarning(object message)
    {
        UnityEngine.Debug.LogWarning(message.ToString() + HR);
    }

    [Conditional("UNITY_EDITOR"), Conditional("LOG")]
    public static void LogWarning(object message, Object context)
    {
        UnityEngine.Debug.LogWarning(message.ToString() + HR, context);
    }

    [Conditional("UNITY_EDITOR"), Conditional("LOG")]
    public static void LogException(System.Exception e)
    {
        // Unlike the message overloads, exceptions get no HR suffix.
        UnityEngine.Debug.LogException(e);
    }


    [Conditional("UNITY_EDITOR"), Conditional("LOG")]
    public static void LogFormat(string f, params object[] ps)
    {
        // Format variants hand the format string and arguments to Unity unchanged, without HR.
        UnityEngine.Debug.LogFormat(f, ps);
    }

    [Conditional("UNITY_EDITOR"), Conditional("LOG")]
    public static void LogErrorFormat(string f, params object[] ps)
    {
        UnityEngine.Debug.LogErrorFormat(f, ps);
    }

    [Conditional("UNITY_EDITOR"), Conditional("LOG")]
    public static void LogWarningFormat(string f, params object[] ps)
    {
        UnityEngine.Debug.LogWarningFormat(f, ps);
    }

    /// <summary>
    /// The drawing helpers require LOG only, so in the editor they do nothing unless LOG is also
    /// defined.
    /// </summary>
    [Conditional("LOG")]
    public static void DrawLine(Vector3 start, Vector3 end)
    {
        var depthTest = true;
        // A duration of zero shows the line for a single frame; depth testing hides the segments
        // that lie behind scene geometry.
        var duration = 0f;
        var color = Color.white;
        UnityEngine.Debug.DrawLine(start, end, color, duration, depthTest);
    }

    [Conditional("LOG")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color)
    {
        var depthTest = true;
        var duration = 0f;
        UnityEngine.Debug.DrawLine(start, end, color, duration, depthTest);
    }

    [Conditional("LOG")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
    {
        var depthTest = true;
        UnityEngine.Debug.DrawLine(start, end, color, duration, depthTest);
    }

    /// <summary>
    /// DefaultValue is metadata only, so C# callers must still pass all five arguments.
    /// </summary>
    [Conditional("LOG")]
    public static void DrawLine(Vector3 start, Vector3 end, [DefaultValue("Color.white")]Color color, [DefaultValue("0.0f")]float duration, [DefaultValue("true")]bool depthTest)
    {
        UnityEngine.Debug.DrawLine(start, end, color, duration, depthTest);
    }

    [Conditional("LOG")]
    public static void DrawRay(Vector3 start, Vector3 dir)
    {
        var depthTest = true;
        var duration = 0f;
        var color = Color.white;
        UnityEngine.Debug.DrawRay(start, dir, color, duration, depthTest);
    }

    [Conditional("LOG")]
    public static void DrawRay(Vector3 start, Vector3 dir, Color color)
    {
        var depthTest = true;
        var duration = 0f;
        UnityEngine.Debug.DrawRay(start, dir, color, duration, depthTest);
    }

    [Conditional("LOG")]
    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
    {
        var depthTest = true;
        UnityEngine.Debug.DrawRay(start, dir, color, duration, depthTest);
    }

    [Conditional("LOG")]
    public static void DrawRay(Vector3 start, Vector3 dir, [DefaultValue("Color.white")]Color color, [DefaultValue("0.0f")]float duration, [DefaultValue("true")]bool depthTest)
    {
        // Draws the segment from start to start plus dir; for example, start (0,0,0) and dir
        // (1,2,0) give a line ending at (1,2,0).
        UnityEngine.Debug.DrawLine(start, start + dir, color, duration, depthTest);
    }
}
