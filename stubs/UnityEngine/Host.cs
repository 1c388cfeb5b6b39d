// Stand-in for the Unity player: the start (Main), the fixed-step frame loop and the typed commands
// of shared/DESIGN.md.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
        static Vector2 swipeStep;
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

        /// <summary>
        /// A new start of the program: clears everything (DontDestroyOnLoad objects, time, input, the
        /// scripts' and stand-ins' static fields), starts the game-server stand-in on the port
        /// RestfulSettings names and loads the scene.
        /// </summary>
        public static void Start(string scene)
        {
            GameServer.Server.Start(SeltaDor.RestfulClient.SGRestfulSettings.Instance.RemotePort);
            PlayerPrefs.ending = true;
            Scene.Clear(true);
            PlayerPrefs.ending = false;
            Coroutines.Clear();
            Invokes.Clear();
            ResetStatics();
            Time.Reset();
            Input.Reset();
            // Unity seeds Random differently for each run. Here every start seeds it with 1, so
            // the same commands give the same random values each time.
            Random.InitState(1);
            inputSteps.Clear();
            Exceptions.Clear();
            pendingLoad = null;
            QuitRequested = false;
            Load(scene);
        }

        static List<KeyValuePair<FieldInfo, object>> freshStatics;

        /// <summary>
        /// Sets the static fields of the scripts and stand-ins (not the host's own) back to the values
        /// they had before anything ran, as a new process would have them.
        /// </summary>
        static void ResetStatics()
        {
            if (freshStatics != null)
            {
                foreach (var f in freshStatics) f.Key.SetValue(null, f.Value);
                return;
            }
            var types = new HashSet<Type>();
            foreach (Type t in typeof(Host).Assembly.GetTypes())
                for (Type b = t; b != null && b.Assembly == typeof(Host).Assembly; b = b.BaseType)
                    if (!b.ContainsGenericParameters && !(b.Namespace ?? "").StartsWith("UnityEngine") && b.Namespace != "GameServer") types.Add(b);
            foreach (Type t in types) System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            freshStatics = types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly)
                .Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();
        }

        static void Load(string scene)
        {
            SceneName = scene;
            RenderSettings.Reset();
            Views.LoadScene(scene);
        }

        internal static void RequestLoad(string scene) { pendingLoad = scene; }
        internal static void RequestQuit() { QuitRequested = true; }

        internal static void ReportException(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        /// <summary>Ends the run as Application.Quit does: OnApplicationQuit, the objects are destroyed (OnDisable, OnDestroy), then the prefs are written.</summary>
        public static void Quit()
        {
            QuitRequested = true;
            foreach (Behaviour b in Behaviours()) Messages.Send(b, "OnApplicationQuit", null, false);
            Scene.Clear(true);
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
            Physics.TriggerPass();
            Physics.MousePass();
            var list = Behaviours();
            foreach (Behaviour b in list)
                if (!b.started && !b.destroyed && b.isActiveAndEnabled) { b.started = true; Messages.Send(b, "Start", null, false); }
            Each(list, "Update");
            Invokes.Run();
            Coroutines.Run(false);
            Each(Behaviours(), "LateUpdate");
            IMGUI.BeginFrame();
            Each(Behaviours(), "OnGUI");
            IMGUI.EndFrame();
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
                case "click":
                    Component pressable = FindShown(arg, o => (Component)o.GetComponent<UI.Button>() ?? o.GetComponent<UI.Toggle>());
                    inputSteps.Enqueue(() => { if (pressable is UI.Button) ((UI.Button)pressable).Press(); else ((UI.Toggle)pressable).Press(); });
                    RunInput();
                    return "";
                case "drag":
                    string[] d = arg.Split(' ');
                    Drag(FindShown(string.Join(" ", d.Take(d.Length - 2)), o => o.transform),
                        float.Parse(d[d.Length - 2], System.Globalization.CultureInfo.InvariantCulture), float.Parse(d[d.Length - 1], System.Globalization.CultureInfo.InvariantCulture));
                    return "";
                case "gui":
                    int eq = arg.IndexOf('=');
                    if (eq < 0) IMGUI.pressed = arg;
                    else { IMGUI.typedLabel = arg.Substring(0, eq); IMGUI.typedText = arg.Substring(eq + 1); }
                    Frame();
                    return "";
                case "swipe":
                    Vector2 dir = arg == "left" ? Vector2.left : arg == "right" ? Vector2.right : arg == "up" ? Vector2.up : arg == "down" ? Vector2.down
                        : throw new ArgumentException("swipe left|right|up|down");
                    swipeStep = dir * 40;
                    Touches(TouchPhase.Began, TouchPhase.Moved, TouchPhase.Moved, TouchPhase.Moved, TouchPhase.Ended);
                    swipeStep = Vector2.zero;
                    return "";
                case "tap":
                    Touches(TouchPhase.Began, TouchPhase.Ended);
                    return "";
                case "doubletap":
                    Touches(TouchPhase.Began, TouchPhase.Ended, TouchPhase.Stationary, TouchPhase.Began, TouchPhase.Ended);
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

        /// <summary>The frontmost (last drawn) active object named so, or whose name path ends so, that has the wanted part.</summary>
        static T FindShown<T>(string name, Func<GameObject, T> part) where T : Component
        {
            T found = Scene.AllObjects().Where(go => go.activeInHierarchy && (go.name == name || Scene.PathOf(go).EndsWith("/" + name)))
                .Select(part).LastOrDefault(p => p != null);
            if (found == null) throw new ArgumentException("nothing shown is named " + name);
            return found;
        }

        /// <summary>Moves the pointer over the object by dx, dy in six steps: begin, drag each frame, end.</summary>
        static void Drag(Transform target, float dx, float dy)
        {
            var handlers = new List<Component>();
            // Unity's EventSystem looks for each event type separately, on the nearest ancestor
            // that handles that type. This search stops at the first object with any event handler
            // at all. A drag handler further up is missed if a nearer object handles only other
            // events.
            for (Transform t = target; t != null && handlers.Count == 0; t = t.parent)
                handlers.AddRange(t.GetComponents<Component>().Where(c => c is EventSystems.IEventSystemHandler));
            const int steps = 6;
            Vector2 step = new Vector2(dx / steps, dy / steps);
            var data = new EventSystems.PointerEventData();
            inputSteps.Enqueue(() =>
            {
                // Unity picks the object to drag by raycasting under the pointer. Here the object
                // is picked by name and gets the events even if something else covers it. The
                // pointer is simply placed at its position.
                Input.mousePosition = target.position + new Vector3(Screen.width / 2f, Screen.height / 2f);
                Input.mouseDown[0] = Input.mouseHeld[0] = true;
                data.position = Input.mousePosition;
                foreach (var h in handlers.OfType<EventSystems.IBeginDragHandler>()) h.OnBeginDrag(data);
            });
            for (int i = 0; i < steps; i++)
                inputSteps.Enqueue(() =>
                {
                    Input.mouseHeld[0] = true;
                    Input.mousePosition += (Vector3)step;
                    data.position = Input.mousePosition;
                    data.delta = step;
                    foreach (var h in handlers.OfType<EventSystems.IDragHandler>()) h.OnDrag(data);
                });
            inputSteps.Enqueue(() =>
            {
                Input.mouseHeld[0] = false;
                Input.mouseUp[0] = true;
                data.delta = Vector2.zero;
                foreach (var h in handlers.OfType<EventSystems.IEndDragHandler>()) h.OnEndDrag(data);
            });
            RunInput();
        }

        /// <summary>One touch phase a frame for the first finger from the middle of the screen; each Moved goes 40 px along the swipe.</summary>
        static void Touches(params TouchPhase[] phases)
        {
            Vector2 at = new Vector2(Screen.width / 2f, Screen.height / 2f);
            foreach (TouchPhase phase in phases)
            {
                if (phase == TouchPhase.Moved) at += swipeStep;
                Vector2 pos = at;
                if (phase == TouchPhase.Stationary) inputSteps.Enqueue(() => { });
                else inputSteps.Enqueue(() => Input.SetTouch(phase, pos));
            }
            RunInput();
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
            if (IMGUI.shown.Count > 0) sb.AppendLine("-- GUI --").AppendLine(string.Join(Environment.NewLine, IMGUI.shown));
            return sb.ToString();
        }
    }
}
