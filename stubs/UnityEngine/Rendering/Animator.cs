// Stand-in for UnityEngine.Animator, RuntimeAnimatorController and AnimatorStateInfo: parameters, triggers,
// layer weights and a small state machine the host may describe (states with tags and lengths, bool/trigger transitions),
// and events the host attaches to triggers as a clip's animation events.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        // One state of a layer; the first state added to a layer is its default state.
        internal class State { public int layer; public string name; public string tag; public float length; public bool loop; }
        // From (null: any state) to a state when the bool or trigger parameter has the given value.
        internal class Transition { public int layer; public string from; public string to; public string parameter; public bool value; }

        internal List<State> states = new List<State>();
        internal List<Transition> transitions = new List<Transition>();

        internal int LayerCount { get { int n = 1; foreach (State s in states) if (s.layer + 1 > n) n = s.layer + 1; return n; } }
        internal State Find(int layer, string name) { foreach (State s in states) if (s.layer == layer && s.name == name) return s; return null; }
        internal State Default(int layer) { foreach (State s in states) if (s.layer == layer) return s; return null; }
    }

    public struct AnimatorStateInfo
    {
        internal int m_Tag;
        internal float m_NormalizedTime;

        public int tagHash { get { return m_Tag; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
    }

    public class Animator : Behaviour
    {
        internal Dictionary<string, float> floats = new Dictionary<string, float>();
        internal Dictionary<string, bool> bools = new Dictionary<string, bool>();
        internal Dictionary<string, bool> triggers = new Dictionary<string, bool>();
        internal Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        // Current state name and time in seconds per layer (only when the controller describes states).
        internal Dictionary<int, string> currentState = new Dictionary<int, string>();
        internal Dictionary<int, float> stateTime = new Dictionary<int, float>();
        // Events a scene attached to triggers (Host.AddAnimatorEvent), and those sent when their time comes.
        internal class TriggerEvent { public string trigger; public string method; public float time; }
        internal List<TriggerEvent> triggerEvents = new List<TriggerEvent>();
        internal List<TriggerEvent> dueEvents = new List<TriggerEvent>();

        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;

        public static int StringToHash(string name) { return (int)Crc32.Compute(System.Text.Encoding.UTF8.GetBytes(name ?? "")); }

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool v; if (bools.TryGetValue(name, out v)) return v; return triggers.TryGetValue(name, out v) && v; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        // Damped towards the value as Unity does: the step covers deltaTime / dampTime of the gap.
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            float current = GetFloat(name);
            floats[name] = dampTime <= 0f ? value : Mathf.Lerp(current, value, Mathf.Clamp01(deltaTime / dampTime));
        }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetTrigger(string name)
        {
            triggers[name] = true;
            foreach (TriggerEvent e in triggerEvents)
                if (e.trigger == name) dueEvents.Add(new TriggerEvent { method = e.method, time = Time.time + e.time });
        }

        public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }
        public float GetLayerWeight(int layerIndex) { float w; return layerWeights.TryGetValue(layerIndex, out w) ? w : (layerIndex == 0 ? 1f : 0f); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            string name;
            if (!currentState.TryGetValue(layerIndex, out name))
            {
                RuntimeAnimatorController.State d = runtimeAnimatorController != null ? runtimeAnimatorController.Default(layerIndex) : null;
                if (d == null) return info;
                name = d.name;
            }
            RuntimeAnimatorController.State s = runtimeAnimatorController != null ? runtimeAnimatorController.Find(layerIndex, name) : null;
            float length = s != null && s.length > 0f ? s.length : 1f;
            float t;
            stateTime.TryGetValue(layerIndex, out t);
            info.m_Tag = StringToHash(s != null && s.tag != null ? s.tag : "");
            info.m_NormalizedTime = t / length;
            return info;
        }

        // Sends the attached events whose time has come, then advances the described state machine: time, transitions on
        // parameters, non-looping states return to the default.
        void Update()
        {
            foreach (TriggerEvent e in dueEvents.ToArray())
                if (Time.time >= e.time) { dueEvents.Remove(e); SendMessage(e.method); }
            RuntimeAnimatorController c = runtimeAnimatorController;
            if (c == null || c.states.Count == 0) return;
            for (int layer = 0; layer < c.LayerCount; layer++)
            {
                RuntimeAnimatorController.State def = c.Default(layer);
                if (def == null) continue;
                string name;
                if (!currentState.TryGetValue(layer, out name)) { name = def.name; currentState[layer] = name; stateTime[layer] = 0f; }
                float t;
                stateTime.TryGetValue(layer, out t);
                t += Time.deltaTime * speed;
                stateTime[layer] = t;
                RuntimeAnimatorController.State s = c.Find(layer, name);
                bool moved = false;
                foreach (RuntimeAnimatorController.Transition tr in c.transitions)
                {
                    if (tr.layer != layer || tr.to == name || (tr.from != null && tr.from != name)) continue;
                    bool value;
                    bool isTrigger = triggers.TryGetValue(tr.parameter, out value) && value;
                    if (!isTrigger && !bools.TryGetValue(tr.parameter, out value)) value = false;
                    if (value != tr.value) continue;
                    if (isTrigger) triggers[tr.parameter] = false;
                    currentState[layer] = tr.to; stateTime[layer] = 0f; moved = true;
                    break;
                }
                if (!moved && s != null && !s.loop && s != def && t >= s.length) { currentState[layer] = def.name; stateTime[layer] = 0f; }
            }
        }
    }

    public static partial class Host
    {
        /// <summary>Describes an animator state: its layer, name, tag, length in seconds and whether it loops (the first per layer is the default).</summary>
        public static void AddAnimatorState(RuntimeAnimatorController controller, int layer, string name, string tag, float length, bool loop)
        {
            controller.states.Add(new RuntimeAnimatorController.State { layer = layer, name = name, tag = tag, length = length, loop = loop });
        }
        /// <summary>Describes a transition from a state (null: any state) to another when a bool or trigger parameter has the value.</summary>
        public static void AddAnimatorTransition(RuntimeAnimatorController controller, int layer, string from, string to, string parameter, bool value)
        {
            controller.transitions.Add(new RuntimeAnimatorController.Transition { layer = layer, from = from, to = to, parameter = parameter, value = value });
        }
        /// <summary>Attaches an event to a trigger, as a clip's animation event: the method is sent to the animator's object
        /// the given seconds after the trigger is set.</summary>
        public static void AddAnimatorEvent(Animator animator, string trigger, string method, float time)
        {
            animator.triggerEvents.Add(new Animator.TriggerEvent { trigger = trigger, method = method, time = time });
        }
        /// <summary>The name of the animator's current state on a layer (null when no states are described).</summary>
        public static string AnimatorState(Animator animator, int layer)
        {
            string name;
            if (animator.currentState.TryGetValue(layer, out name)) return name;
            RuntimeAnimatorController.State d = animator.runtimeAnimatorController != null ? animator.runtimeAnimatorController.Default(layer) : null;
            return d != null ? d.name : null;
        }
    }
}
