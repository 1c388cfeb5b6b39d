// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout): a control drawn in OnGUI becomes a line
// of `screen`; a button, toggle or toolbar reports a press in the frame after the start's
// `gui LABEL` named it, and `gui LABEL=TEXT` types into the text field after that label (a typed
// label matches with the surrounding spaces of either ignored).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GUIStyleState { public Color textColor; public Texture2D background; }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
        public TextAnchor alignment;
        public GUIStyle() { }
        /// <summary>
        /// Only textColor, fontSize and alignment are copied, so the copy's normal.background stays
        /// null, whereas Unity's copy constructor copies every setting of the style it is given.
        /// </summary>
        public GUIStyle(GUIStyle other) { normal.textColor = other.normal.textColor; fontSize = other.fontSize; alignment = other.alignment; }
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
        public GUIStyle button = new GUIStyle();
        public GUIStyle box = new GUIStyle();
    }

    public class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text; }
    }

    public sealed class GUILayoutOption { }

    internal static class IMGUI
    {
        internal static string pressed, typedLabel, typedText;
        internal static List<string> lines = new List<string>(), shown = new List<string>();
        static List<string> row;
        static string lastLabel;

        internal static void BeginFrame() { lines = new List<string>(); row = null; lastLabel = null; }

        /// <summary>The frame's controls become what `screen` shows; a press lasts one frame.</summary>
        internal static void EndFrame()
        {
            shown = lines;
            pressed = typedLabel = typedText = null;
        }

        internal static void Add(string text)
        {
            if (row != null) row.Add(text); else lines.Add(text);
        }

        internal static bool Pressed(string label) { return label != null && pressed == label.Trim(); }

        internal static void BeginRow() { row = new List<string>(); }
        internal static void EndRow() { if (row != null && row.Count > 0) lines.Add(string.Join("  ", row)); row = null; }

        internal static string Field(string text)
        {
            if (typedLabel != null && lastLabel != null && typedLabel.Trim() == lastLabel.Trim()) text = typedText;
            Add("<" + text + ">");
            return text;
        }

        internal static void Label(string text) { lastLabel = text; Add(text); }
    }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        public static void Label(Rect position, string text) { IMGUI.Label(text); }
        /// <summary>
        /// The rect and the style are both ignored, so the text only becomes a line of the screen;
        /// Unity draws it inside the given rect with that style.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { IMGUI.Label(text); }
    }

    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) { IMGUI.Add("[" + text + "]"); return IMGUI.Pressed(text); }
        public static bool Button(GUIContent content, params GUILayoutOption[] options) { return Button(content.text, options); }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            if (IMGUI.Pressed(text)) value = !value;
            IMGUI.Add((value ? "[x] " : "[ ] ") + text);
            return value;
        }
        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) { return Toggle(value, content.text, options); }
        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options)
        {
            for (int i = 0; i < texts.Length; i++) if (IMGUI.Pressed(texts[i])) selected = i;
            IMGUI.Add(string.Join(" | ", texts.Select((t, i) => i == selected ? "(" + t + ")" : t)));
            return selected;
        }
        public static void Label(string text, params GUILayoutOption[] options) { IMGUI.Label(text); }
        public static void Label(GUIContent content, params GUILayoutOption[] options) { IMGUI.Label(content.text); }
        public static void Box(string text, params GUILayoutOption[] options) { IMGUI.Label(text); }
        public static string TextField(string text, params GUILayoutOption[] options) { return IMGUI.Field(text); }
        public static void BeginHorizontal(params GUILayoutOption[] options) { IMGUI.BeginRow(); }
        public static void EndHorizontal() { IMGUI.EndRow(); }
        /// <summary>
        /// The option returned holds no width, so it limits nothing here, unlike Unity, where
        /// MaxWidth caps the control's width; MaxHeight below likewise holds no height.
        /// </summary>
        public static GUILayoutOption MaxWidth(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption MaxHeight(float height) { return new GUILayoutOption(); }
    }
}
