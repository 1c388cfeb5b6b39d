// Stand-in for Unity's legacy Animation component (Animation, AnimationClip, AnimationState, WrapMode,
// QueueMode): clips are data (name, length, wrap mode, events); time advances with Time.deltaTime and
// each event calls its function by name on the GameObject. Clips move nothing: the curves are art.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    /// <summary>An event of a clip: at `time` it calls `function`, with the parameter the view gives, if any.</summary>
    [Serializable]
    public class AnimationEvent
    {
        public float time;
        public string function;
        public string stringParameter;
        public float? floatParameter;
        public int? intParameter;
    }

    /// <summary>A clip as data; Default wraps as Once.</summary>
    [Serializable]
    public class AnimationClip
    {
        public string name;
        public float length;
        public WrapMode wrapMode;
        public List<AnimationEvent> events = new List<AnimationEvent>();
    }

    public class AnimationState
    {
        internal AnimationClip clip;
        internal float time;
        internal bool playing;
        /// <summary>Events at the current time have not been passed yet (just started or rewound).</summary>
        internal bool fresh;
        public float speed = 1f;
    }

    public class Animation : Behaviour
    {
        /// <summary>Lets a time reached after a whole number of frames count despite float rounding.</summary>
        const float epsilon = 1e-4f;
        /// <summary>The clips; the first is the default clip.</summary>
        public List<AnimationClip> clips = new List<AnimationClip>();
        public bool playAutomatically = true;
        [NonSerialized] Dictionary<string, AnimationState> states;
        [NonSerialized] List<AnimationState> queued;

        public AnimationClip clip { get { return clips.Count > 0 ? clips[0] : null; } }
        public AnimationState this[string name] { get { return State(name); } }
        public bool isPlaying { get { return States().Values.Any(s => s.playing); } }
        public bool IsPlaying(string name) { AnimationState s = State(name); return s != null && s.playing; }
        public int GetClipCount() { return clips.Count; }

        public void AddClip(AnimationClip clip, string newName)
        {
            clips.RemoveAll(c => c.name == newName);
            clips.Add(new AnimationClip { name = newName, length = clip.length, wrapMode = clip.wrapMode, events = clip.events });
            States().Remove(newName);
        }

        public bool Play() { return clip != null && Play(clip.name); }
        /// <summary>Stops the other clips; a clip that is already playing goes on without rewinding.</summary>
        public bool Play(string animation)
        {
            AnimationState s = State(animation);
            if (s == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            Queue().Clear();
            foreach (AnimationState o in States().Values) if (o != s) Halt(o);
            if (!s.playing) Begin(s);
            return true;
        }

        public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers); }
        /// <summary>PlayNow starts the clip at once beside the others; CompleteOthers when nothing else plays.</summary>
        public AnimationState PlayQueued(string animation, QueueMode queue)
        {
            AnimationState s = State(animation);
            if (s == null) return null;
            if (queue == QueueMode.PlayNow || !isPlaying) Begin(s);
            else { Queue().Remove(s); Queue().Add(s); }
            return s;
        }

        public void Stop()
        {
            Queue().Clear();
            foreach (AnimationState s in States().Values) Halt(s);
        }
        public void Stop(string name)
        {
            AnimationState s = State(name);
            if (s == null) return;
            Queue().Remove(s);
            Halt(s);
        }
        public void Rewind()
        {
            foreach (AnimationState s in States().Values) { s.time = 0; s.fresh = true; }
        }
        /// <summary>Would apply the curves at the current times; the curves are art, so nothing changes.</summary>
        public void Sample() { }

        void OnEnable()
        {
            if (playAutomatically && clip != null) Play();
        }

        void Update()
        {
            var fired = new List<AnimationEvent>();
            foreach (AnimationState s in States().Values.ToList())
                if (s.playing) Advance(s, Time.deltaTime * s.speed, fired);
            if (Queue().Count > 0 && !isPlaying)
            {
                Begin(queued[0]);
                queued.RemoveAt(0);
            }
            foreach (AnimationEvent e in fired)
            {
                if (!isActiveAndEnabled) break;
                if (e.stringParameter != null) gameObject.SendMessage(e.function, e.stringParameter, SendMessageOptions.DontRequireReceiver);
                else if (e.floatParameter.HasValue) gameObject.SendMessage(e.function, e.floatParameter.Value, SendMessageOptions.DontRequireReceiver);
                else if (e.intParameter.HasValue) gameObject.SendMessage(e.function, e.intParameter.Value, SendMessageOptions.DontRequireReceiver);
                else gameObject.SendMessage(e.function, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>Moves the clip time on, collecting the events passed; Once ends (and rewinds) at the length, Loop wraps.</summary>
        static void Advance(AnimationState s, float delta, List<AnimationEvent> fired)
        {
            float length = s.clip.length, from = s.time, to = s.time + delta;
            bool fromIncluded = s.fresh;
            s.fresh = false;
            if (s.clip.wrapMode == WrapMode.Loop && length > epsilon)
            {
                while (to >= length - epsilon)
                {
                    Collect(s.clip, from, length, fromIncluded, fired);
                    from = 0;
                    to = Math.Max(0, to - length);
                    fromIncluded = true;
                }
                Collect(s.clip, from, to, fromIncluded, fired);
                s.time = to;
                return;
            }
            Collect(s.clip, from, Math.Min(to, length), fromIncluded, fired);
            if (to >= length - epsilon) Halt(s);
            else s.time = to;
        }

        static void Collect(AnimationClip clip, float from, float to, bool fromIncluded, List<AnimationEvent> fired)
        {
            foreach (AnimationEvent e in clip.events.OrderBy(e => e.time))
                if ((fromIncluded ? e.time >= from : e.time > from + epsilon) && e.time <= to + epsilon) fired.Add(e);
        }

        static void Begin(AnimationState s) { s.playing = true; s.time = 0; s.fresh = true; }
        static void Halt(AnimationState s) { s.playing = false; s.time = 0; }

        List<AnimationState> Queue() { return queued ?? (queued = new List<AnimationState>()); }

        Dictionary<string, AnimationState> States()
        {
            if (states == null) states = new Dictionary<string, AnimationState>();
            foreach (AnimationClip c in clips)
                if (!states.ContainsKey(c.name)) states[c.name] = new AnimationState { clip = c };
            return states;
        }

        AnimationState State(string name)
        {
            AnimationState s;
            States().TryGetValue(name, out s);
            return s;
        }
    }
}
