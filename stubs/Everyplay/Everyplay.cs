// Stand-in for the Everyplay SDK (gameplay recording): supported; it keeps its recording state and metadata but records nothing; the last recording stopped is kept as state, and playing it back or opening its sharing is kept too, as is the replays hub being shown.
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

public static class Everyplay
{
    static bool recording;
    static bool paused;
    // A recording was stopped, and it was played back, or its sharing opened, since.
    static bool recorded;
    static bool playedBack;
    static bool sharing;
    // The replays hub was opened.
    static bool shown;
    static readonly Dictionary<string, object> metadata = new Dictionary<string, object>();

    public static bool IsSupported()
    {
        return true;
    }

    public static bool IsRecordingSupported()
    {
        return true;
    }

    public static void Show()
    {
        shown = true;
    }

    public static void StartRecording()
    {
        recording = true;
        paused = false;
        recorded = playedBack = sharing = false;
        metadata.Clear();
    }

    public static void StopRecording()
    {
        recorded |= recording;
        recording = false;
        paused = false;
    }

    public static void PauseRecording()
    {
        paused = recording;
    }

    public static void ResumeRecording()
    {
        paused = false;
    }

    public static void PlayLastRecording()
    {
        playedBack = recorded;
    }

    public static void ShowSharingModal()
    {
        sharing = recorded;
    }

    public static void SetMetadata(string key, object val)
    {
        metadata[key] = val;
    }
}

public static class EveryplayDictionaryExtensions
{
    public static Dictionary<string, object> JsonToDictionary(string json)
    {
        return JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
    }

    public static bool TryGetValue<T>(this Dictionary<string, object> dict, string key, out T value)
    {
        object found;
        if (dict.TryGetValue(key, out found) && found != null)
        {
            try
            {
                value = (T)Convert.ChangeType(found, typeof(T), CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception)
            {
            }
        }
        value = default(T);
        return false;
    }
}
