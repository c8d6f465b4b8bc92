// Stand-in for UnityEngine.AnimationClip, the legacy Animation component, AnimationState and WrapMode: clips play over simulated time.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimationClip : Object
    {
        internal float lengthValue;
        public AnimationClip() { }
        public float length { get { return lengthValue; } }
        public WrapMode wrapMode { get; set; }
    }

    [System.Serializable]
    public class AnimationState
    {
        internal AnimationClip clipValue;
        internal string nameValue;
        internal bool playing;
        public float time;
        public float speed = 1f;
        public int layer;
        public WrapMode wrapMode;
        public float length { get { return clipValue != null ? clipValue.length : 0f; } }
    }

    public class Animation : Behaviour, IEnumerable
    {
        internal List<AnimationState> states = new List<AnimationState>();

        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;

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

        public bool IsPlaying(string name) { AnimationState s = Get(name); return s != null && s.playing; }

        public bool Play() { return clip != null && Play(StateFor(clip).nameValue); }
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
            return true;
        }
        public void CrossFade(string animation) { Play(animation); }

        public void Stop() { foreach (AnimationState s in states) { s.playing = false; s.time = 0f; } }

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
