// Stand-in for Unity's audio: an AudioSource keeps its settings and plays its clip on the simulated
// clock (nothing is heard); an unlooped clip stops when its length has passed. AudioClips are blank
// placeholders (Resources) one second long.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>
        /// Always one second here, whatever the clip; in Unity, length is the duration of the
        /// clip's own audio, so an unlooped source here stops after about one second of simulated
        /// time at pitch 1.
        /// </summary>
        public float length => 1f;
    }

    public enum AudioRolloffMode
    {
        Logarithmic
    }

    public sealed class AudioSource : Behaviour
    {
        private static readonly List<AudioSource> sPlaying = new List<AudioSource>();

        public AudioClip clip;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        public bool mute;
        public bool bypassEffects;
        public bool bypassListenerEffects;
        public bool bypassReverbZones;
        public bool playOnAwake = true;
        public bool loop;
        public int priority = 128;
        public float volume = 1f;
        public float pitch = 1f;
        public float panStereo;
        public float spatialBlend;
        public float reverbZoneMix = 1f;
        public float dopplerLevel = 1f;
        public float spread;
        public AudioRolloffMode rolloffMode;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public float time;

        private bool mPaused;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            time = 0f;
            mPaused = false;
            isPlaying = true;
            if (!sPlaying.Contains(this)) sPlaying.Add(this);
        }

        public void Stop()
        {
            time = 0f;
            mPaused = false;
            isPlaying = false;
        }

        public void Pause()
        {
            if (!isPlaying) return;
            mPaused = true;
            isPlaying = false;
        }

        public void UnPause()
        {
            if (!mPaused) return;
            mPaused = false;
            isPlaying = true;
        }

        internal static void StepAll(float deltaTime)
        {
            foreach (var source in sPlaying.ToArray())
            {
                if (!source || !source.isPlaying)
                {
                    if (!source || !source.mPaused) sPlaying.Remove(source);
                    continue;
                }
                source.time += deltaTime * source.pitch;
                if (source.clip == null || source.time >= source.clip.length)
                {
                    if (source.loop && source.clip != null) source.time -= source.clip.length;
                    else source.Stop();
                }
            }
        }

        internal static void Reset() => sPlaying.Clear();
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
