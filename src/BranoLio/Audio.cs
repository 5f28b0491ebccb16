/*
 * One clip that SoundManager plays on an AudioSource lent by AudioSourcePool, known by the id that
 * the play call returned. It has its own volume, which SetVolume changes at once or fades towards
 * a target over some seconds; what the source plays at is SoundManager.globalVolume × the volume of
 * its kind (music or sounds) × this own volume. Stop hands the source back to the pool and removes
 * the audio from SoundManager, so its id finds nothing afterwards.
 */
using UnityEngine;

namespace BranoLio
{
    public class Audio
    {
        /// <summary>
        /// Which of SoundManager's lists the audio belongs to; UI sounds are scaled by the sounds
        /// volume.
        /// </summary>
        internal enum AudioType
        {
            Music, Sound, UISound
        }

        internal int AudioID { get; private set; }
        internal AudioType Type { get; private set; }
        internal AudioClip Clip { get; private set; }

        private AudioSource mAudioSource;
        /// <summary>
        /// How the source was obtained, which AudioSourcePool.Dispose must be told again.
        /// </summary>
        private bool mIs3D;
        private float mVolume;
        private float mTargetVolume;
        /// <summary>
        /// Volume change per real-time second while a fade runs; 0 when none does.
        /// </summary>
        private float mFadeSpeed;
        private bool mPaused;
        private bool mStopped;

        internal Audio(int audioID, AudioType type, AudioClip clip, AudioSource audioSource, bool is3D, float volume)
        {
            AudioID = audioID;
            Type = type;
            Clip = clip;
            mAudioSource = audioSource;
            mIs3D = is3D;
            mVolume = volume;
            mTargetVolume = volume;
        }

        /// <summary>
        /// Stops the clip and gives the source back to the pool; calling it again does nothing.
        /// </summary>
        public void Stop()
        {
            if (mStopped)
                return;

            mStopped = true;
            // Dispose stops and resets the source, and skips one that was already destroyed.
            AudioSourcePool.Dispose(mAudioSource, mIs3D);
            mAudioSource = null;
            SoundManager.RemoveAudio(this);
        }

        /// <summary>
        /// Sets the own volume at once, ending any fade.
        /// </summary>
        public void SetVolume(float volume)
        {
            mVolume = volume;
            mTargetVolume = volume;
            mFadeSpeed = 0;
            ApplyVolume();
        }

        /// <summary>
        /// Fades the own volume from where it is now to volume over fadeSeconds of real time; a
        /// non-positive time sets it at once. SoundManager's Update advances the fade.
        /// </summary>
        public void SetVolume(float volume, float fadeSeconds)
        {
            if (fadeSeconds <= 0)
            {
                SetVolume(volume);
                return;
            }

            mTargetVolume = volume;
            mFadeSpeed = System.Math.Abs(mTargetVolume - mVolume) / fadeSeconds;
        }

        /// <summary>
        /// Starts the clip on the lent source. A source reused from the pool comes back paused and
        /// reset, so Play starts it from the beginning just as it does a new one. A null clip is
        /// not played; the audio then counts as finished at the next Update.
        /// </summary>
        internal void Play(bool loop, float atTime)
        {
            if (!mAudioSource)
                return;

            mAudioSource.clip = Clip;
            mAudioSource.loop = loop;
            ApplyVolume();

            if (Clip == null)
                return;

            mAudioSource.Play();
            // Unity refuses a time at or past the clip's end, so only a time inside the clip is
            // applied.
            if (atTime > 0 && atTime < Clip.length)
            {
                mAudioSource.time = atTime;
            }
        }

        internal void Pause()
        {
            if (mPaused || !mAudioSource)
                return;

            mPaused = true;
            mAudioSource.Pause();
        }

        internal void Resume()
        {
            if (!mPaused)
                return;

            mPaused = false;
            if (mAudioSource)
                mAudioSource.UnPause();
        }

        /// <summary>
        /// True once the source has stopped playing by itself (or is gone); a paused audio is
        /// never finished.
        /// </summary>
        internal bool IsFinished()
        {
            if (mStopped)
                return true;
            if (mPaused)
                return false;

            return !mAudioSource || !mAudioSource.isPlaying;
        }

        internal bool IsPlaying()
        {
            return !mStopped && !mPaused && mAudioSource && mAudioSource.isPlaying;
        }

        /// <summary>
        /// Moves a running fade on by deltaTime seconds and applies the volume.
        /// </summary>
        internal void Update(float deltaTime)
        {
            if (mFadeSpeed > 0)
            {
                float step = mFadeSpeed * deltaTime;
                if (System.Math.Abs(mTargetVolume - mVolume) <= step)
                {
                    mVolume = mTargetVolume;
                    mFadeSpeed = 0;
                }
                else
                {
                    mVolume += mTargetVolume > mVolume ? step : -step;
                }
            }

            ApplyVolume();
        }

        internal void ApplyVolume()
        {
            if (!mAudioSource)
                return;

            mAudioSource.volume = SoundManager.globalVolume * SoundManager.GetKindVolume(Type) * mVolume;
        }
    }
}
