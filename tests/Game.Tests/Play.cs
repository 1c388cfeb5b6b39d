using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene on a fresh PlayerPrefs file and drives it with the start's typed commands.</summary>
public static class Play
{
    public static string NewPrefsFile()
    {
        string path = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".json");
        Environment.SetEnvironmentVariable("GAME_PREFS", path);
        return path;
    }

    public static void Start(string scene)
    {
        NewPrefsFile();
        Host.Start(scene);
    }

    /// <summary>A start past the first-run tutorial, run for the given seconds; prefs adds members to the seeded PlayerPrefs file.</summary>
    public static void StartAtMenu(string prefs = "", float wait = 2)
    {
        File.WriteAllText(NewPrefsFile(), "{\"Tutorial\":0" + prefs + "}");
        Host.Start("MainScene");
        Do("wait " + wait);
    }

    /// <summary>Runs frames until the condition holds, for at most the given simulated seconds.</summary>
    public static bool Until(Func<bool> condition, float seconds = 10)
    {
        for (int i = 0; i < seconds * 60 && !condition(); i++) Host.Frame();
        return condition();
    }

    public static string Do(params string[] commands)
    {
        string output = "";
        foreach (string c in commands) output += Host.Execute(c);
        return output;
    }
}
