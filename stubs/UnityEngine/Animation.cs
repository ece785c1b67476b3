// Stand-in for the Unity engine (not rebuilt): animation. An Animator holds the parameters and the state the scripts set
// and read; given a controller (the asset a scene or prefab builder declares), it plays its states' clips in game time:
// a clip switches objects on and off along its curves ("m_IsActive") and sends its events to the scripts on the
// Animator's object at their times; when it ends, the state goes on to the state its exit transition names, or the clip
// loops, or holds. Objects a new state does not animate go back to the values they had before the animator touched them
// (write defaults). Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Animator : Behaviour, ITicker
    {
        public float speed { get; set; } = 1f;
        internal string state;
        internal readonly HashSet<string> triggers = new HashSet<string>();
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
        /// <summary>The controller's parameters; the scene or prefab builder declares them, as the controller asset does.</summary>
        public AnimatorControllerParameter[] parameters { get; set; } = new AnimatorControllerParameter[0];
        /// <summary>The controller asset: its states and their clips.</summary>
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        [NonSerialized] AnimatorState current;
        [NonSerialized] float time;
        [NonSerialized] bool entered, rebind = true;
        [NonSerialized] Dictionary<GameObject, bool> defaults;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (runtimeAnimatorController == null)
            {
                state = stateName;
                return;
            }
            AnimatorState next = runtimeAnimatorController.Find(stateName);
            if (next == null)
            {
                Debug.LogWarning($"Animator.GotoState: State could not be found ({stateName} on {name})");
                return;
            }
            if (next == current && float.IsNegativeInfinity(normalizedTime)) return;
            Enter(next, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * next.clip.length);
        }

        public void SetTrigger(string name) => triggers.Add(name);
        public void SetBool(string name, bool value) => values[name] = value;
        public bool GetBool(string name) => values.TryGetValue(name, out object v) && v is bool b && b;
        public void SetInteger(string name, int value) => values[name] = value;
        public int GetInteger(string name) => values.TryGetValue(name, out object v) && v is int i ? i : 0;
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
            string.IsNullOrEmpty(state) ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = current != null ? current.clip : new AnimationClip { name = state } } };

        // Enabled again (or its object shown again), it starts over from the default state, as Unity rebinds it.
        void OnEnable() => rebind = true;

        void Enter(AnimatorState next, float at)
        {
            rebind = false;
            // Write defaults: what the old state animated and the new one does not goes back to how it was.
            if (current != null && defaults != null)
                foreach (string path in current.clip.activeCurves.Keys.Where(p => !next.clip.activeCurves.ContainsKey(p)))
                {
                    GameObject target = Target(path);
                    if (target != null && defaults.TryGetValue(target, out bool was)) target.SetActive(was);
                }
            current = next;
            state = next.name;
            time = at;
            entered = true;
            Sample();
        }

        void ITicker.Tick()
        {
            if (runtimeAnimatorController == null) return;
            if (rebind || current == null)
            {
                AnimatorState first = runtimeAnimatorController.states.FirstOrDefault();
                if (first == null) return;
                Enter(first, 0f);
            }
            AnimatorState playing = current;
            float from = entered ? -1f : time;
            entered = false;
            time += Time.deltaTime * speed;
            AnimationClip clip = playing.clip;
            float length = clip.length;
            if (clip.wrapMode == WrapMode.Loop && length > 0f && time >= length && playing.next == null)
            {
                // A looping clip: the events up to its end, then from its start again.
                Fire(from, length);
                if (current != playing) return;
                time -= length;
                from = -1f;
            }
            Fire(from, time);
            if (current != playing) return;
            Sample();
            if (time >= length && playing.next != null)
            {
                AnimatorState next = runtimeAnimatorController.Find(playing.next);
                if (next != null) Enter(next, 0f);
            }
        }

        // The clip's events in (from, to], sent to the scripts on this object; one may change the state, which ends the rest.
        void Fire(float from, float to)
        {
            AnimatorState playing = current;
            foreach (AnimationEvent e in playing.clip.events.OrderBy(e => e.time))
            {
                if (e.time <= from || e.time > to) continue;
                Dispatch(e);
                if (current != playing || destroyed || !isActiveAndEnabled) return;
            }
        }

        void Dispatch(AnimationEvent e)
        {
            bool received = false;
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
            {
                MethodInfo m = EventMethod(mb.GetType(), e.functionName);
                if (m == null) continue;
                ParameterInfo[] ps = m.GetParameters();
                object arg = null;
                if (ps.Length == 1)
                {
                    Type t = ps[0].ParameterType;
                    arg = t == typeof(string) ? e.stringParameter : t == typeof(float) ? e.floatParameter : t == typeof(int) ? e.intParameter
                        : t == typeof(AnimationEvent) ? e : (object)e.objectReferenceParameter;
                }
                received |= EngineHost.Send(mb, e.functionName, arg);
            }
            if (!received && e.messageOptions == SendMessageOptions.RequireReceiver)
                Debug.LogError($"'{name}' AnimationEvent '{e.functionName}' on animation '{current.clip.name}' has no receiver! Are you missing a component?");
        }

        // The method an event calls, as Unity finds it: by name, with no parameter or one.
        static MethodInfo EventMethod(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) return m;
            }
            return null;
        }

        // Sets the objects the clip switches to where its curves stand at this time.
        void Sample()
        {
            AnimatorState playing = current;
            foreach (KeyValuePair<string, AnimationCurve> curve in playing.clip.activeCurves.ToList())
            {
                GameObject target = Target(curve.Key);
                if (target == null) continue;
                defaults = defaults ?? new Dictionary<GameObject, bool>();
                if (!defaults.ContainsKey(target)) defaults[target] = target.activeSelf;
                bool active = curve.Value.StepValue(time) > 0.5f;
                // A script switched on may play another state: that state's curves rule from then on.
                if (target.activeSelf != active) target.SetActive(active);
                if (current != playing || destroyed) return;
            }
        }

        GameObject Target(string path)
        {
            Transform t = string.IsNullOrEmpty(path) ? transform : transform.Find(path);
            return t != null ? t.gameObject : null;
        }
    }

    public class AnimatorControllerParameter { public string name { get; set; } = ""; }

    public enum WrapMode { Once = 1, Loop = 2, Default = 0, ClampForever = 8 }

    public class AnimationClip : Object
    {
        [NonSerialized] internal readonly Dictionary<string, AnimationCurve> activeCurves = new Dictionary<string, AnimationCurve>();
        [NonSerialized] readonly List<AnimationEvent> eventList = new List<AnimationEvent>();

        public WrapMode wrapMode { get; set; }
        public bool isLooping => wrapMode == WrapMode.Loop;

        /// <summary>As long as its last key or event.</summary>
        public float length =>
            Mathf.Max(activeCurves.Values.Select(c => c.keys.Length > 0 ? c.keys[c.keys.Length - 1].time : 0f).DefaultIfEmpty(0f).Max(),
                eventList.Select(e => e.time).DefaultIfEmpty(0f).Max());

        public AnimationEvent[] events
        {
            get => eventList.ToArray();
            set { eventList.Clear(); eventList.AddRange(value); }
        }

        public void AddEvent(AnimationEvent evt) => eventList.Add(evt);

        /// <summary>Animates a property of the object at relativePath; here a GameObject's "m_IsActive" (above 0.5 is on).</summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            if (type == typeof(GameObject) && propertyName == "m_IsActive") activeCurves[relativePath ?? ""] = curve;
            else Debug.LogWarning($"AnimationClip.SetCurve: {type.Name}.{propertyName} is not animated here");
        }
    }

    public struct AnimatorClipInfo { public AnimationClip clip { get; set; } }

    public class AnimationEvent
    {
        public float time;
        public string functionName = "";
        public string stringParameter = "";
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
        public SendMessageOptions messageOptions = SendMessageOptions.RequireReceiver;
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys { get; set; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }

        /// <summary>Linear between keys, held before the first and after the last.</summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return b.time > a.time ? Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time)) : b.value;
                }
            return keys[keys.Length - 1].value;
        }

        // The value of the last key reached: how a switch (as m_IsActive) is keyed, stepping from key to key.
        internal float StepValue(float time)
        {
            float v = keys.Length > 0 ? keys[0].value : 0f;
            foreach (Keyframe k in keys)
                if (k.time <= time) v = k.value;
            return v;
        }
    }

    /// <summary>The controller asset an Animator plays: its states, each with its clip, and the state an exit transition
    /// goes on to when the clip ends. A builder declares them (AddState), as the asset holds them; the first is the default.</summary>
    public class RuntimeAnimatorController : Object
    {
        [NonSerialized] internal readonly List<AnimatorState> states = new List<AnimatorState>();

        public AnimationClip[] animationClips => states.Select(s => s.clip).Distinct().ToArray();

        /// <summary>A state named after its clip; next, if given, is where it goes when the clip ends.</summary>
        public void AddState(AnimationClip clip, string next = null) =>
            states.Add(new AnimatorState { name = clip.name, clip = clip, next = next });

        internal AnimatorState Find(string name) => states.FirstOrDefault(s => s.name == name);
    }

    internal class AnimatorState
    {
        public string name;
        public AnimationClip clip;
        public string next;
    }
}
