// Stand-in for UnityEngine.AnimationClip, the legacy Animation component, AnimationState and WrapMode: clips play over simulated time.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationBlendMode { Blend, Additive }

    public class AnimationClip : Object
    {
        internal float lengthValue;
        public AnimationClip() { }
        public float length { get { return lengthValue; } }
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
        public bool empty { get { return lengthValue <= 0f; } }
    }

    [System.Serializable]
    public class AnimationState
    {
        internal AnimationClip clipValue;
        internal string nameValue;
        internal bool playing;
        public AnimationClip clip { get { return clipValue; } }
        public string name { get { return nameValue; } set { nameValue = value; } }
        public float time;
        public float speed = 1f;
        public float weight;
        public int layer;
        public bool enabled { get { return playing; } set { playing = value; } }
        public WrapMode wrapMode;
        public AnimationBlendMode blendMode;
        public float length { get { return clipValue != null ? clipValue.length : 0f; } }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
        public float normalizedSpeed { get { return length > 0f ? speed / length : 0f; } set { speed = value * length; } }
    }

    public class Animation : Behaviour, IEnumerable
    {
        internal List<AnimationState> states = new List<AnimationState>();

        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        public bool animatePhysics;

        public AnimationState this[string name] { get { return Get(name); } }
        public int GetClipCount() { return states.Count; }
        public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

        AnimationState Get(string name)
        {
            foreach (AnimationState s in states) if (s.nameValue == name) return s;
            return null;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState s = Get(newName);
            if (s == null) { s = new AnimationState { nameValue = newName }; states.Add(s); }
            s.clipValue = clip;
            s.wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
        }
        public void RemoveClip(string clipName) { states.RemoveAll(s => s.nameValue == clipName); }
        public AnimationClip GetClip(string name) { AnimationState s = Get(name); return s != null ? s.clipValue : null; }

        public bool isPlaying { get { foreach (AnimationState s in states) if (s.playing) return true; return false; } }
        public bool IsPlaying(string name) { AnimationState s = Get(name); return s != null && s.playing; }

        public bool Play() { return clip != null && Play(StateFor(clip).nameValue); }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState s = Get(animation);
            if (s == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!\nPlease attach an animation clip with the name '" + animation + "' or call this function only for existing animations.");
                return false;
            }
            foreach (AnimationState o in states) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.playing = false; o.time = 0f; }
            if (!s.playing) s.time = 0f;
            s.playing = true;
            s.weight = 1f;
            return true;
        }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
        public void Blend(string animation) { AnimationState s = Get(animation); if (s != null) s.playing = true; }
        public void Blend(string animation, float targetWeight) { AnimationState s = Get(animation); if (s != null) { s.playing = true; s.weight = targetWeight; } }
        public void Blend(string animation, float targetWeight, float fadeLength) { Blend(animation, targetWeight); }

        public void Stop() { foreach (AnimationState s in states) { s.playing = false; s.time = 0f; } }
        public void Stop(string name) { AnimationState s = Get(name); if (s != null) { s.playing = false; s.time = 0f; } }
        public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }
        public void Rewind(string name) { AnimationState s = Get(name); if (s != null) s.time = 0f; }
        public void Sample() { }

        AnimationState StateFor(AnimationClip c)
        {
            foreach (AnimationState s in states) if (s.clipValue == c) return s;
            AddClip(c, c.name);
            return Get(c.name);
        }

        void OnEnable()
        {
            if (playAutomatically && clip != null) Play();
        }

        void OnDisable() { Stop(); }

        void Update()
        {
            foreach (AnimationState s in states)
            {
                if (!s.playing) continue;
                s.time += Time.deltaTime * s.speed;
                WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) continue;
                if (s.time >= s.length || s.time < 0f) { s.playing = false; s.time = 0f; }
            }
        }
    }

    public static partial class Host
    {
        /// <summary>Makes an animation clip of the given name and length in seconds (art is not shipped).</summary>
        public static AnimationClip MakeAnimationClip(string name, float length) { return new AnimationClip { name = name, lengthValue = length }; }
    }
}
