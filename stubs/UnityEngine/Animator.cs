// Stand-in for the Unity engine's Animator: bool, trigger, int and float parameters, and a controller
// configured by the host (the editor's state machines are not here): which state a parameter change
// enters, the StateMachineBehaviours called on entry and exit, and the animation-event methods a clip
// calls at its end.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    /// <summary>A state machine, as the host describes it.</summary>
    public sealed class AnimatorController : RuntimeAnimatorController
    {
        public string Entry;
        public readonly Dictionary<string, AnimatorControllerState> States = new Dictionary<string, AnimatorControllerState>();
        /// <summary>Transitions that may leave any state.</summary>
        public readonly List<AnimatorControllerTransition> AnyState = new List<AnimatorControllerTransition>();

        /// <summary>The parameters' starting values (bool, int or float), and which names are triggers.</summary>
        public readonly Dictionary<string, object> Defaults = new Dictionary<string, object>();
        public readonly HashSet<string> Triggers = new HashSet<string>();

        public AnimatorControllerState State(string name, float length = 0f, params Type[] behaviours)
        {
            AnimatorControllerState s = new AnimatorControllerState { Name = name, Length = length };
            s.Behaviours.AddRange(behaviours);
            States[name] = s;
            if (Entry == null) Entry = name;
            return s;
        }
    }

    public sealed class AnimatorControllerState
    {
        public string Name;
        /// <summary>Seconds the clip lasts (exit-time transitions and animation events fire then).</summary>
        public float Length;
        public readonly List<Type> Behaviours = new List<Type>();
        /// <summary>Methods the clip calls on the Animator's object at its end (animation events).</summary>
        public readonly List<string> Events = new List<string>();
        public readonly List<AnimatorControllerTransition> Transitions = new List<AnimatorControllerTransition>();

        /// <summary>A transition to another state when every condition holds ("Param", "!Param",
        /// "Param=3" for ints, a trigger by its name); with exitTime it waits for the clip's end.</summary>
        public AnimatorControllerState To(string state, bool exitTime, params string[] conditions)
        {
            Transitions.Add(new AnimatorControllerTransition { Target = state, ExitTime = exitTime, Conditions = conditions.ToList() });
            return this;
        }

        public AnimatorControllerState Event(string method) { Events.Add(method); return this; }
    }

    public sealed class AnimatorControllerTransition
    {
        public string Target;
        public bool ExitTime;
        public List<string> Conditions = new List<string>();
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        internal float stateLength, stateTime;

        public bool IsName(string name) { return stateName == name; }
        public float normalizedTime { get { return stateLength > 0 ? stateTime / stateLength : 1f; } }
        public float length { get { return stateLength; } }
        public int shortNameHash { get { return Animator.StringToHash(stateName ?? ""); } }
        public int fullPathHash { get { return Animator.StringToHash("Base Layer." + (stateName ?? "")); } }
        /// <summary>
        /// Always false here, while Unity reports whether the state's clip loops.
        /// </summary>
        public bool loop { get { return false; } }
    }

    public class Animator : Behaviour
    {
        /// <summary>Controllers the host has configured, by the name of the object the Animator is on.</summary>
        public static readonly Dictionary<string, AnimatorController> Controllers = new Dictionary<string, AnimatorController>();

        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly HashSet<string> triggers = new HashSet<string>();
        private AnimatorController controller;
        private bool controllerLooked;
        private AnimatorControllerState current;
        private float stateTime;
        private bool eventsFired;
        private readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

        public float speed { get; set; } = 1f;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { Controller(); return controller; }
            set { controller = value as AnimatorController; controllerLooked = true; current = null; SetDefaults(); }
        }

        /// <summary>
        /// Uses string.GetHashCode rather than Unity's own hash, so the values differ from Unity's,
        /// and on .NET Core they change from one run to the next.
        /// </summary>
        public static int StringToHash(string name) { return name.GetHashCode(); }

        public bool GetBool(string name) { Controller(); return bools.TryGetValue(name, out bool v) && v || triggers.Contains(name); }

        /// <summary>On a trigger parameter, as the engine does, this sets or resets the trigger.</summary>
        public void SetBool(string name, bool value)
        {
            AnimatorController c = Controller();
            if (c != null && c.Triggers.Contains(name)) { if (value) triggers.Add(name); else triggers.Remove(name); }
            else bools[name] = value;
        }
        public int GetInteger(string name) { Controller(); return ints.TryGetValue(name, out int v) ? v : 0; }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }

        public void Play(string stateName) { Play(stateName, 0); }
        /// <summary>
        /// The layer is ignored, a name with no matching state does nothing, and the state is
        /// entered at once, with its OnStateEnter running inside this call.
        /// </summary>
        public void Play(string stateName, int layer)
        {
            AnimatorController c = Controller();
            if (c != null && c.States.TryGetValue(stateName, out AnimatorControllerState s)) Enter(s);
        }

        /// <summary>The state the Animator is in now (for the host's listing and tests).</summary>
        public string CurrentStateName { get { return current?.Name; } }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return Info(); }

        private AnimatorStateInfo Info()
        {
            return new AnimatorStateInfo { stateName = current?.Name, stateLength = current?.Length ?? 0f, stateTime = stateTime };
        }

        private AnimatorController Controller()
        {
            if (!controllerLooked)
            {
                controllerLooked = true;
                // Unity uses the controller assigned to the component, but here it is looked up
                // once by the object's name with "(Clone)" removed, so an instantiated copy finds
                // its original's controller.
                string key = gameObject.name.Replace("(Clone)", "");
                Controllers.TryGetValue(key, out controller);
                SetDefaults();
            }
            return controller;
        }

        private void SetDefaults()
        {
            if (controller == null) return;
            foreach (var p in controller.Defaults)
            {
                if (p.Value is bool b) bools[p.Key] = b;
                else if (p.Value is int i) ints[p.Key] = i;
                else if (p.Value is float f) floats[p.Key] = f;
            }
        }

        /// <summary>Back to the entry state and the starting values, as when the object is switched off.</summary>
        internal void Rebind()
        {
            current = null;
            bools.Clear(); ints.Clear(); floats.Clear(); triggers.Clear();
            behaviours.Clear();
            SetDefaults();
        }


        internal void Tick(float dt)
        {
            AnimatorController c = Controller();
            if (c == null) return;
            if (current == null)
            {
                if (c.Entry == null || !c.States.TryGetValue(c.Entry, out AnimatorControllerState entry)) return;
                Enter(entry);
                return;
            }
            stateTime += dt * speed;
            // Events fire once per entry and only when the clip's length is reached, not at times
            // set along the clip as in Unity.
            if (!eventsFired && stateTime >= current.Length)
            {
                eventsFired = true;
                foreach (string method in current.Events) gameObject.SendMessage(method, SendMessageOptions.DontRequireReceiver);
            }
            if (destroyed || current == null) return;
            foreach (StateMachineBehaviour b in behaviours.ToList())
                EngineHost.Guard(() => { b.OnStateUpdate(this, Info(), 0); return null; });
            // Each transition is instant, and up to eight may follow one another in a single tick,
            // while Unity takes one per update and can blend over a duration.
            for (int hop = 0; hop < 8 && current != null; hop++)
            {
                AnimatorControllerTransition t = current.Transitions.Concat(c.AnyState)
                    .FirstOrDefault(x => x.Target != current.Name && (!x.ExitTime || stateTime >= current.Length) && Holds(x));
                if (t == null || !c.States.TryGetValue(t.Target, out AnimatorControllerState next)) break;
                foreach (string cond in t.Conditions) triggers.Remove(cond);
                Enter(next);
            }
        }

        private bool Holds(AnimatorControllerTransition t)
        {
            foreach (string cond in t.Conditions)
            {
                if (cond.StartsWith("!")) { if (GetBool(cond.Substring(1))) return false; continue; }
                int eq = cond.IndexOf('=');
                if (eq > 0) { if (GetInteger(cond.Substring(0, eq)) != int.Parse(cond.Substring(eq + 1))) return false; continue; }
                if (!GetBool(cond) && !triggers.Contains(cond)) return false;
            }
            return true;
        }

        private void Enter(AnimatorControllerState next)
        {
            if (current != null)
            {
                AnimatorStateInfo leaving = Info();
                foreach (StateMachineBehaviour b in behaviours.ToList())
                    EngineHost.Guard(() => { b.OnStateExit(this, leaving, 0); return null; });
            }
            current = next;
            stateTime = 0f;
            eventsFired = false;
            behaviours.Clear();
            // A new behaviour instance is made on every entry, so its fields start fresh each
            // time, unlike Unity, which reuses its instances.
            foreach (Type t in next.Behaviours) behaviours.Add((StateMachineBehaviour)Activator.CreateInstance(t));
            AnimatorStateInfo entering = Info();
            foreach (StateMachineBehaviour b in behaviours.ToList())
                EngineHost.Guard(() => { b.OnStateEnter(this, entering, 0); return null; });
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type); }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
