// Stand-in for UnityEngine.AnimationClip, the legacy Animation component and AnimationState: clips play over simulated time.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        internal float lengthValue;
        public AnimationClip() { }
        public float length { get { return lengthValue; } }
    }

    [System.Serializable]
    public class AnimationState
    {
        internal AnimationClip clipValue;
        internal string nameValue;
        internal bool playing;
        public float time;
        public float length { get { return clipValue != null ? clipValue.length : 0f; } }
    }

    public class Animation : Behaviour
    {
        internal List<AnimationState> states = new List<AnimationState>();

        public AnimationClip clip;
        public bool playAutomatically = true;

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
        }

        public bool IsPlaying(string name) { AnimationState s = Get(name); return s != null && s.playing; }

        public bool Play() { return clip != null && Play(StateFor(clip).nameValue); }
        public bool Play(string animation)
        {
            AnimationState s = Get(animation);
            if (s == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!\nPlease attach an animation clip with the name '" + animation + "' or call this function only for existing animations.");
                return false;
            }
            foreach (AnimationState o in states) if (o != s) { o.playing = false; o.time = 0f; }
            if (!s.playing) s.time = 0f;
            s.playing = true;
            return true;
        }
        /// <summary>
        /// Switches at once with no blend. Unity fades the new state in and the others out, by
        /// default over 0.3 seconds.
        /// </summary>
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
                s.time += Time.deltaTime;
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
