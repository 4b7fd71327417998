// Stands in for Unity: AudioSource, AudioClip and AudioResource; playback is timed, nothing is heard.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine.Audio
{
    public abstract class AudioResource : Object
    {
    }
}

namespace UnityEngine
{
    public class AudioClip : AudioResource
    {
        private AudioClip()
        {
        }

        public float length { get; private set; }

        /// <summary>
        /// This stub ignores channels and stream and keeps only the name and the length,
        /// lengthSamples divided by frequency; for example, 44100 samples at 22050 Hz give 2
        /// seconds.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip
            {
                name = name,
                length = frequency > 0 ? (float)lengthSamples / frequency : 0f,
            };
        }
    }

    public class AudioSource : Behaviour
    {
        private readonly List<AudioClip> playedOneShots = new List<AudioClip>();
        private bool playing;
        private float playEnd;
        private float oneShotEnd = float.NegativeInfinity;

        public AudioResource resource { get; set; }

        public AudioClip clip
        {
            get { return resource as AudioClip; }
            set { resource = value; }
        }

        /// <summary>
        /// Unity clamps volume to the range 0 to 1; this stub stores any value as given.
        /// </summary>
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }

        // Stub-only: every clip PlayOneShot received, in order.
        public IReadOnlyList<AudioClip> PlayedOneShots => playedOneShots;

        // Stub-only: every sound started (Play or PlayOneShot) since the host last cleared it, with
        // its source's name and the volume it plays at.
        public static readonly List<(string source, AudioClip clip, float volume)> Started = new List<(string, AudioClip, float)>();

        static AudioSource()
        {
            Engine.ResetDone += () => Started.Clear();
        }

        // Plays until Stop, or (not looping) until the clip's length has passed in unscaled time;
        // one-shots count too, as in Unity.
        public bool isPlaying
        {
            get
            {
                float now = Time.unscaledTime;
                return (playing && (loop || now < playEnd)) || now < oneShotEnd;
            }
        }

        public void Play()
        {
            AudioClip current = clip;
            if (current == null || !CanPlay())
                return;
            playing = true;
            Started.Add((name, current, volume));
            playEnd = Time.unscaledTime + Duration(current);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null || !CanPlay())
                return;
            playedOneShots.Add(clip);
            Started.Add((name, clip, volume * volumeScale));
            oneShotEnd = Mathf.Max(oneShotEnd, Time.unscaledTime + Duration(clip));
        }

        public void Stop()
        {
            playing = false;
            oneShotEnd = float.NegativeInfinity;
        }

        private bool CanPlay()
        {
            if (enabled && gameObject.activeInHierarchy)
                return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        private float Duration(AudioClip c) => pitch > 0f ? c.length / pitch : c.length;

        private void OnEnable()
        {
            if (playOnAwake && clip != null)
                Play();
        }

        private void OnDisable()
        {
            Stop();
        }
    }
}
