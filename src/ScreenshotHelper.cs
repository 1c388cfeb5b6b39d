/*
 * Captures the whole screen into a new texture and hands it to callbacks, using a coroutine
 * started on the given MonoBehaviour.
 */
using UnityEngine;
using System.Collections;
using System;

public static class ScreenshotHelper
{

    public static void TakeScreenshot(this MonoBehaviour mb, params Action<Texture2D>[] callbacks)
    {
        mb.StartCoroutine(TakeScreenshot(callbacks));
    }

    private static IEnumerator TakeScreenshot(params Action<Texture2D>[] callbacks)
    {
        // Waits for the frame to finish rendering so ReadPixels copies the completed image.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        if (callbacks != null)
        {
            // Each non-null callback receives the same texture instance.
            foreach (Action<Texture2D> cb in callbacks)
            {
                if (cb != null)
                {
                    cb(tex);
                }
            }
        }
    }
}
