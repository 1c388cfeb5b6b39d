// Stand-in for the Everyplay SDK (gameplay recording): supported; it keeps its recording state and metadata but records nothing, so there is nothing to play or share.
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

public static class Everyplay
{
    static bool recording;
    static bool paused;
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
    }

    public static void StartRecording()
    {
        recording = true;
        paused = false;
        metadata.Clear();
    }

    public static void StopRecording()
    {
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
    }

    public static void ShowSharingModal()
    {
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
