// Stand-in for the Unity player: the start (Main), the fixed-step frame loop and the typed commands
// of shared/DESIGN.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>What an object shows a player, as one line of the `screen` command.</summary>
    public interface IScreenText
    {
        string ScreenText { get; }
    }

    public static class Host
    {
        public static string SceneName { get; private set; }
        public static bool QuitRequested { get; private set; }
        /// <summary>Exceptions that scripts threw inside messages and coroutines (logged, as Unity does).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        static string pendingLoad;
        static readonly Queue<Action> inputSteps = new Queue<Action>();

        public static int Main(string[] args)
        {
            Start(args.Length > 0 ? args[0] : "MainScene");
            string line;
            while (!QuitRequested && (line = Console.In.ReadLine()) != null)
            {
                try { Console.Out.Write(Execute(line)); }
                catch (Exception e) { Console.Out.WriteLine("error: " + e.Message); }
            }
            Quit();
            return 0;
        }

        /// <summary>Clears everything (DontDestroyOnLoad objects, time, input) and loads the scene.</summary>
        public static void Start(string scene)
        {
            Scene.Clear(true);
            Coroutines.Clear();
            Invokes.Clear();
            Time.Reset();
            Input.Reset();
            Random.InitState(1);
            inputSteps.Clear();
            Exceptions.Clear();
            pendingLoad = null;
            QuitRequested = false;
            Load(scene);
        }

        static void Load(string scene)
        {
            SceneName = scene;
            Views.LoadScene(scene);
        }

        internal static void RequestLoad(string scene) { pendingLoad = scene; }
        internal static void RequestQuit() { QuitRequested = true; }

        internal static void ReportException(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        /// <summary>Ends the run as Application.Quit does: OnApplicationQuit, then the prefs are written.</summary>
        public static void Quit()
        {
            QuitRequested = true;
            foreach (Behaviour b in Behaviours()) Messages.Send(b, "OnApplicationQuit", null, false);
            PlayerPrefs.Save();
        }

        static List<Behaviour> Behaviours()
        {
            var list = new List<Behaviour>();
            foreach (GameObject go in Scene.AllObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components) if (c is Behaviour && ((Behaviour)c).enabled && !c.destroyed) list.Add((Behaviour)c);
            return list;
        }

        static void Each(List<Behaviour> list, string message)
        {
            foreach (Behaviour b in list)
                if (!b.destroyed && b.isActiveAndEnabled) Messages.Send(b, message, null, false);
        }

        /// <summary>One frame of 1/60 s: Start, Update, Invoke and coroutines, LateUpdate, OnGUI, end of frame.</summary>
        public static void Frame()
        {
            Time.Advance();
            Input.NextFrame();
            if (inputSteps.Count > 0) inputSteps.Dequeue()();
            var list = Behaviours();
            foreach (Behaviour b in list)
                if (!b.started && !b.destroyed && b.isActiveAndEnabled) { b.started = true; Messages.Send(b, "Start", null, false); }
            Each(list, "Update");
            Invokes.Run();
            Coroutines.Run(false);
            Each(Behaviours(), "LateUpdate");
            Each(Behaviours(), "OnGUI");
            Coroutines.Run(true);
            Scene.FlushDestroyed();
            if (pendingLoad != null)
            {
                string scene = pendingLoad;
                pendingLoad = null;
                Scene.Clear(false);
                Load(scene);
            }
        }

        /// <summary>Runs frames for the given simulated seconds (at least one frame).</summary>
        public static void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds * 60));
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        /// <summary>Runs one typed command and returns what it prints.</summary>
        public static string Execute(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return "";
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "wait":
                    Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                    return "";
                case "key":
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), arg, true);
                    inputSteps.Enqueue(() => Input.Press(key));
                    inputSteps.Enqueue(() => Input.Release(key));
                    RunInput();
                    return "";
                case "screen":
                    return ScreenText();
                case "quit":
                    Quit();
                    return "";
                default:
                    return "unknown command: " + parts[0] + "\n";
            }
        }

        static void RunInput()
        {
            while (inputSteps.Count > 0 && !QuitRequested) Frame();
        }

        /// <summary>What a player would see: the active objects' texts in hierarchy order.</summary>
        public static string ScreenText()
        {
            var sb = new StringBuilder();
            sb.AppendLine("== " + SceneName + " at " + Time.time.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " s");
            foreach (GameObject go in Scene.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    IScreenText shown = c as IScreenText;
                    string text = shown == null || (c is Behaviour && !((Behaviour)c).enabled) ? null : shown.ScreenText;
                    if (!string.IsNullOrEmpty(text)) sb.AppendLine(text);
                }
            }
            return sb.ToString();
        }
    }
}
