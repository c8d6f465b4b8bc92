// Stand-in for UnityEngine.AudioClip, AudioSource and AudioListener: nothing is heard; playback lasts the clip's length
// in Time.time and every play is recorded for the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }
    public enum AudioVelocityUpdateMode { Auto, Fixed, Dynamic }

    public class AudioClip : Object
    {
        internal int samplesValue, channelsValue = 1, frequencyValue = 44100;
        internal float[] data;

        // A blank placeholder (missing art): no samples.
        internal AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samplesValue = lengthSamples, channelsValue = channels, frequencyValue = frequency, data = new float[lengthSamples * channels] };
        }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) { return Create(name, lengthSamples, channels, frequency, stream); }

        public float length { get { return frequencyValue > 0 ? (float)samplesValue / frequencyValue : 0f; } }
        public int samples { get { return samplesValue; } }
        public int channels { get { return channelsValue; } }
        public int frequency { get { return frequencyValue; } }
        public bool SetData(float[] values, int offsetSamples)
        {
            if (data == null) data = new float[samplesValue * channelsValue];
            System.Array.Copy(values, 0, data, offsetSamples * channelsValue, System.Math.Min(values.Length, data.Length - offsetSamples * channelsValue));
            return true;
        }
        public bool GetData(float[] values, int offsetSamples)
        {
            if (data == null) return false;
            System.Array.Copy(data, offsetSamples * channelsValue, values, 0, System.Math.Min(values.Length, data.Length - offsetSamples * channelsValue));
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public bool bypassEffects, bypassListenerEffects, bypassReverbZones, ignoreListenerVolume, ignoreListenerPause;
        public float spatialBlend;
        public float panStereo;
        public float dopplerLevel = 1f;
        public float spread;
        public int priority = 128;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public AudioRolloffMode rolloffMode;
        public AudioVelocityUpdateMode velocityUpdateMode;

        // Playback: the clip started at Time.time playStart (paused keeps the position reached).
        internal bool playing, paused;
        internal float playStart, pausedAt;
        internal AudioClip playingClip;
        internal List<float> oneShotEnds = new List<float>();

        float Elapsed { get { return paused ? pausedAt : Time.time - playStart; } }
        bool MainPlaying { get { return playing && playingClip != null && (loop || Elapsed < playingClip.length); } }

        public bool isPlaying
        {
            get
            {
                if (paused) return false;
                if (MainPlaying) return true;
                foreach (float end in oneShotEnds) if (Time.time < end) return true;
                return false;
            }
        }
        public float time
        {
            get { return MainPlaying ? (loop && playingClip.length > 0f ? Elapsed % playingClip.length : Elapsed) : 0f; }
            set { if (paused) pausedAt = value; else playStart = Time.time - value; }
        }

        public void Play()
        {
            playingClip = clip;
            playing = clip != null;
            paused = false;
            playStart = Time.time;
            if (clip != null) Host.RecordSound(this, clip, false, volume);
        }
        public void Play(ulong delay) { PlayDelayed(delay / 44100f); }
        public void PlayDelayed(float delay)
        {
            Play();
            playStart = Time.time + delay;
        }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            oneShotEnds.RemoveAll(end => end <= Time.time);
            oneShotEnds.Add(Time.time + clip.length);
            Host.RecordSound(this, clip, true, volume * volumeScale);
        }
        public void Stop() { playing = false; paused = false; oneShotEnds.Clear(); }
        public void Pause()
        {
            if (!playing || paused) return;
            pausedAt = Elapsed;
            paused = true;
        }
        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            playStart = Time.time - pausedAt;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null) return;
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.spatialBlend = 1f;
            source.volume = volume;
            source.Play();
            Object.Destroy(go, clip.length);
        }

        void OnEnable()
        {
            if (playOnAwake && clip != null && !playing) Play();
        }
        void OnDisable() { Stop(); }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
        internal static void HostReset() { volume = 1f; pause = false; }
    }

    internal static class SoundLog
    {
        internal static readonly List<Host.SoundPlay> sounds = new List<Host.SoundPlay>();
        internal static void HostReset() { sounds.Clear(); }
    }

    public static partial class Host
    {
        /// <summary>One sound started: by Play (OneShot false) or PlayOneShot, at Time.time, with the source's volume (times the scale).</summary>
        public struct SoundPlay
        {
            public AudioSource Source;
            public AudioClip Clip;
            public bool OneShot;
            public float Volume;
            public float Time;
            public override string ToString() { return (OneShot ? "PlayOneShot " : "Play ") + (Clip != null ? Clip.name : "null") + " at " + Time; }
        }
        /// <summary>Every sound started since the last reset, in order.</summary>
        public static IReadOnlyList<SoundPlay> Sounds { get { return SoundLog.sounds; } }
        internal static void RecordSound(AudioSource source, AudioClip clip, bool oneShot, float volume)
        {
            SoundLog.sounds.Add(new SoundPlay { Source = source, Clip = clip, OneShot = oneShot, Volume = volume, Time = UnityEngine.Time.time });
        }
        /// <summary>Makes an audio clip of the given name and length in seconds (art is not shipped).</summary>
        public static AudioClip MakeAudioClip(string name, float length) { return AudioClip.Create(name, Mathf.RoundToInt(length * 44100f), 1, 44100, false); }
    }
}
