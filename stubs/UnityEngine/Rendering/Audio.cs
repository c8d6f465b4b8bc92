// Stand-in for UnityEngine.AudioClip and AudioSource: nothing is heard; playback lasts the clip's length
// in Time.time and every play is recorded for the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal int samplesValue, frequencyValue = 44100;

        // A blank placeholder (missing art): no samples.
        internal AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samplesValue = lengthSamples, frequencyValue = frequency };
        }

        public float length { get { return frequencyValue > 0 ? (float)samplesValue / frequencyValue : 0f; } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public float minDistance = 1f;

        // Playback: the clip started at Time.time playStart.
        internal bool playing;
        internal float playStart;
        internal AudioClip playingClip;
        internal List<float> oneShotEnds = new List<float>();

        float Elapsed { get { return Time.time - playStart; } }
        bool MainPlaying { get { return playing && playingClip != null && (loop || Elapsed < playingClip.length); } }

        public bool isPlaying
        {
            get
            {
                if (MainPlaying) return true;
                foreach (float end in oneShotEnds) if (Time.time < end) return true;
                return false;
            }
        }

        public void Play()
        {
            playingClip = clip;
            playing = clip != null;
            playStart = Time.time;
            if (clip != null) Host.RecordSound(clip, false);
        }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            oneShotEnds.RemoveAll(end => end <= Time.time);
            oneShotEnds.Add(Time.time + clip.length);
            Host.RecordSound(clip, true);
        }
        public void Stop() { playing = false; oneShotEnds.Clear(); }

        void OnEnable()
        {
            if (clip != null && !playing) Play();
        }
        void OnDisable() { Stop(); }
    }

    internal static class SoundLog
    {
        internal static readonly List<Host.SoundPlay> sounds = new List<Host.SoundPlay>();
        internal static void HostReset() { sounds.Clear(); }
    }

    public static partial class Host
    {
        /// <summary>One sound started: by Play (OneShot false) or PlayOneShot, at Time.time.</summary>
        public struct SoundPlay
        {
            public AudioClip Clip;
            public bool OneShot;
            public float Time;
            public override string ToString() { return (OneShot ? "PlayOneShot " : "Play ") + (Clip != null ? Clip.name : "null") + " at " + Time; }
        }
        /// <summary>Every sound started since the last reset, in order.</summary>
        public static IReadOnlyList<SoundPlay> Sounds { get { return SoundLog.sounds; } }
        internal static void RecordSound(AudioClip clip, bool oneShot)
        {
            SoundLog.sounds.Add(new SoundPlay { Clip = clip, OneShot = oneShot, Time = UnityEngine.Time.time });
        }
        /// <summary>Makes an audio clip of the given name and length in seconds (art is not shipped).</summary>
        public static AudioClip MakeAudioClip(string name, float length) { return AudioClip.Create(name, Mathf.RoundToInt(length * 44100f), 1, 44100, false); }
    }
}
