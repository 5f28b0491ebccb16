/*
 * Lends out AudioSource components for flat (2D) and positioned (3D) sounds, and takes them back
 * into two separate lists that are reused newest-first. Flat sources are extra components on the
 * SoundManager object, while positioned sources each live on their own child GameObject. A
 * returned source is reset to default settings, disabled and stamped with the real-time clock.
 * Update must be called regularly, because only then are entries idle for DELETE_TIME seconds
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace BranoLio
{
    internal static class AudioSourcePool
    {
        /// <summary>
        /// Pairs a pooled source with the realtimeSinceStartup value at which it was returned,
        /// which the expiry scan compares against.
        /// </summary>
        private struct Item
        {
            public readonly AudioSource audioSource;
            public readonly float Time;

            public Item(AudioSource audioSource, float time)
            {
                this.audioSource = audioSource;
                Time = time;
            }
        }
        
        /// <summary>
        /// Idle lifetime in seconds on the unscaled real-time clock, so pausing through timeScale
        /// does not stop expiry.
        /// </summary>
        private const float DELETE_TIME = 30.00f;
        
        private static List<Item> mItems = new List<Item>();
        private static List<Item> m3DItems = new List<Item>();
        /// <summary>
        /// Scratch count shared by Update2D and Update3D, and set back to zero after each pass.
        /// </summary>
        private static int mToDeleteCount = 0;
        
        public static AudioSource Get(Vector3? worldPos)
        {
            if (worldPos.HasValue)
            {
                return Get3D(worldPos.Value);
            }
            
            return Get2D();
        }

        /// <summary>
        /// The is3D flag must match how the source was obtained, because 3D disposal also
        /// deactivates the source's GameObject. The Unity null check also skips sources that have
        /// already been destroyed.
        /// </summary>
        public static void Dispose(AudioSource audioSource, bool is3D)
        {
            if (!audioSource)
            {
                return;
            }

            if (is3D)
            {
                Dispose3D(audioSource);
            }
            else
            {
                Dispose2D(audioSource);
            }
        }

        /// <summary>
        /// Restores the settings a fresh AudioSource has, so a reused source carries no clip, mixer
        /// group, 3D blend or other settings from its last user.
        /// </summary>
        public static void ResetAudioSource(AudioSource audioSource)
        {
            if (!audioSource)
                return;

            audioSource.Stop();
                
            audioSource.clip = default;
            audioSource.outputAudioMixerGroup = default;
            audioSource.mute = false;
            audioSource.bypassEffects = false;
            audioSource.bypassListenerEffects = false;
            audioSource.bypassReverbZones = false;
            audioSource.playOnAwake = true;
            audioSource.loop = false;
            audioSource.priority = 128;
            audioSource.volume = 1.00f;
            audioSource.pitch = 1.00f;
            audioSource.panStereo = 0.00f;
            audioSource.spatialBlend = 0.00f;
            audioSource.reverbZoneMix = 1.00f;
            audioSource.dopplerLevel = 1.00f;
            audioSource.spread = 0.00f;
            audioSource.rolloffMode = AudioRolloffMode.Logarithmic;
            audioSource.minDistance = 1.00f;
            audioSource.maxDistance = 500f;
        }
        
        /// <summary>
        /// 定时释放
        /// </summary>
        public static void Update()
        {
            Update2D();
            Update3D();
        }

        private static AudioSource Get2D()
        {
            // An empty pool adds a new component to SoundManager's object, and that component is
            // returned enabled and not paused.
            if (mItems.Count <= 0)
            {
                return SoundManager.gameobject.AddComponent<AudioSource>();
            }

            // Takes the most recently returned source, leaving the oldest ones at the front where
            // expiry removes them.
            var result = mItems[mItems.Count - 1].audioSource;
            mItems.RemoveAt(mItems.Count - 1);
            result.enabled = true;
            result.Pause();   // 提前Pause的话，接下来SoundManager.Play只需要UnPause即可
            
            return result;
        }

        private static void Dispose2D(AudioSource audioSource)
        {
            if (!audioSource)
                return;
            
            ResetAudioSource(audioSource);
            audioSource.enabled = false;
            // Appending with the current time keeps each list sorted by ascending Time, which the
            // expiry scan relies on.
            mItems.Add(new Item(audioSource, Time.realtimeSinceStartup));
        }

        private static void Update2D()
        {
            if (mItems.Count <= 0)
                return;
            
            mToDeleteCount = 0;
            
            // Finds the newest expired entry, since everything before it is older. For example,
            // with times 0, 10, 40 at now=45, i=2 gives 5 (kept) and i=1 gives 35, so the count is
            // 2 and entries 0 and 1 are removed.
            for (int i = mItems.Count - 1; i >= 0; i--)
            {
                if (Time.realtimeSinceStartup - mItems[i].Time >= DELETE_TIME)
                {
                    mToDeleteCount = i + 1;
                    break;
                }
            }

            if (mToDeleteCount <= 0)
                return;

            for (int i = 0; i < mToDeleteCount; i++)
            {
                if (mItems[i].audioSource)
                    Object.Destroy(mItems[i].audioSource);
            }
            mItems.RemoveRange(0, mToDeleteCount);
            
            mToDeleteCount = 0;
        }
        
        private static AudioSource Get3D(Vector3 worldPos)
        {
            if (m3DItems.Count <= 0)
            {
                // A fresh 3D source gets its own child object so that its position can be set
                // independently.
                var go = new GameObject("3DSound");
                go.transform.SetParent(SoundManager.gameobject.transform);
                go.transform.position = worldPos;
                var source = go.AddComponent<AudioSource>();
                source.spatialBlend = 1;
                
                return source;
            }

            var result = m3DItems[m3DItems.Count - 1].audioSource;
            m3DItems.RemoveAt(m3DItems.Count - 1);
            result.gameObject.SetActive(true);
            result.transform.position = worldPos;
            result.enabled = true;
            // Set again because ResetAudioSource zeroed spatialBlend on disposal.
            result.spatialBlend = 1;
            result.Pause();   // 提前Pause的话，接下来SoundManager.Play只需要UnPause即可
            
            return result;
        }

        private static void Dispose3D(AudioSource audioSource)
        {
            if (!audioSource)
                return;
            
            ResetAudioSource(audioSource);
            audioSource.enabled = false;
            audioSource.gameObject.SetActive(false);
            m3DItems.Add(new Item(audioSource, Time.realtimeSinceStartup));
        }
        
        private static void Update3D()
        {
            if (m3DItems.Count <= 0)
                return;
            
            mToDeleteCount = 0;
            
            for (int i = m3DItems.Count - 1; i >= 0; i--)
            {
                if (Time.realtimeSinceStartup - m3DItems[i].Time >= DELETE_TIME)
                {
                    mToDeleteCount = i + 1;
                    break;
                }
            }

            if (mToDeleteCount <= 0)
                return;

            for (int i = 0; i < mToDeleteCount; i++)
            {
                if (m3DItems[i].audioSource)
                    Object.Destroy(m3DItems[i].audioSource.gameObject);
            }
            m3DItems.RemoveRange(0, mToDeleteCount);
            
            mToDeleteCount = 0;
        }
    }
}
