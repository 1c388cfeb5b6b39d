/*
 * Draws a smoothed frame rate in the top-left part of the screen.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
    float deltaTime = 0.0f;
 
    // Update is called once per frame
    void Update()
    {
        // Moves 10% toward each new frame time; at a steady 60 fps it settles near 0.0167 s and
        // shows "(60 fps)".
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;

    }

    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;

        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(10, 50, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 2 / 100;
        style.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
        float fps = 1.0f / deltaTime;
        string text = string.Format("({0:0.} fps)", fps);
        GUI.Label(rect, text, style);
    }
}
