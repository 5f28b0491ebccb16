/*
 * Plays music, sound effects and UI sounds on AudioSources lent by AudioSourcePool, and keeps each
 * one as an Audio under the id that the play call returns. Three static volumes scale everything:
 * globalVolume, times globalMusicVolume for music or globalSoundsVolume for sounds and UI sounds;
 * changing one applies it to every audio at once. The manager's GameObject is made on first use
 * and kept across scene loads. Its Update moves fades on, hands the sources of finished audios back
 * to the pool and lets the pool expire its idle sources.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BranoLio
{
    public class SoundManager : MonoBehaviour
    {
        private static float mGlobalVolume = 1.00f;
        private static float mGlobalMusicVolume = 1.00f;
        private static float mGlobalSoundsVolume = 1.00f;

        private static GameObject mGameObject;

        private static int mNextAudioID = 0;
        private static Dictionary<int, Audio> mMusicAudios = new Dictionary<int, Audio>();
        private static Dictionary<int, Audio> mSoundAudios = new Dictionary<int, Audio>();
        private static Dictionary<int, Audio> mUISoundAudios = new Dictionary<int, Audio>();
        /// <summary>
        /// Scratch copy for passes that may stop (and so remove) audios while walking a list.
        /// </summary>
        private static List<Audio> mAudioBuffer = new List<Audio>();

        public static float globalVolume
        {
            get { return mGlobalVolume; }
            set
            {
                mGlobalVolume = value;
                ApplyAllVolumes();
            }
        }

        public static float globalMusicVolume
        {
            get { return mGlobalMusicVolume; }
            set
            {
                mGlobalMusicVolume = value;
                ApplyAllVolumes();
            }
        }

        public static float globalSoundsVolume
        {
            get { return mGlobalSoundsVolume; }
            set
            {
                mGlobalSoundsVolume = value;
                ApplyAllVolumes();
            }
        }

        /// <summary>
        /// The object that carries the manager and the pooled 2D sources (3D ones are its
        /// children); made with a SoundManager on it the first time it is asked for.
        /// </summary>
        public static GameObject gameobject
        {
            get
            {
                if (!mGameObject)
                {
                    mGameObject = new GameObject("SoundManager");
                    mGameObject.AddComponent<SoundManager>();
                    DontDestroyOnLoad(mGameObject);
                }

                return mGameObject;
            }
        }

        /// <summary>
        /// Plays a clip as music and returns its audio id. The clip starts atTime seconds in.
        /// persist asks for the music to outlive a scene load; the manager object is kept across
        /// scenes anyway, so every music does.
        /// </summary>
        public static int PlayMusic(AudioClip clip, float volume, bool loop, bool persist, float atTime)
        {
            return Play(Audio.AudioType.Music, clip, volume, loop, atTime, null);
        }

        /// <summary>
        /// Plays a sound effect, positioned in the world when worldPos is given, and returns its
        /// audio id. With ignoreDuplicate, a sound of the same clip that is still playing is kept
        /// and its id returned instead of starting another.
        /// </summary>
        public static int PlaySound(AudioClip clip, float volume, bool loop, Vector3? worldPos, bool ignoreDuplicate)
        {
            if (ignoreDuplicate)
            {
                foreach (var audio in mSoundAudios.Values)
                {
                    if (audio.Clip == clip && audio.IsPlaying())
                    {
                        return audio.AudioID;
                    }
                }
            }

            return Play(Audio.AudioType.Sound, clip, volume, loop, 0, worldPos);
        }

        /// <summary>
        /// Plays a flat, non-looping UI sound once and returns its audio id.
        /// </summary>
        public static int PlayUISound(AudioClip clip, float volume)
        {
            return Play(Audio.AudioType.UISound, clip, volume, false, 0, null);
        }

        /// <summary>
        /// Looks the id up among music, sounds and UI sounds; null when it has finished or was
        /// stopped.
        /// </summary>
        public static Audio GetAudio(int audioID)
        {
            var audio = GetMusicAudio(audioID);
            if (audio != null)
                return audio;

            audio = GetSoundAudio(audioID);
            if (audio != null)
                return audio;

            return Find(mUISoundAudios, audioID);
        }

        public static Audio GetMusicAudio(int audioID)
        {
            return Find(mMusicAudios, audioID);
        }

        public static Audio GetSoundAudio(int audioID)
        {
            return Find(mSoundAudios, audioID);
        }

        public static void StopAllMusic()
        {
            StopAll(mMusicAudios);
        }

        public static void PauseAllMusic()
        {
            foreach (var audio in mMusicAudios.Values)
            {
                audio.Pause();
            }
        }

        public static void ResumeAllMusic()
        {
            foreach (var audio in mMusicAudios.Values)
            {
                audio.Resume();
            }
        }

        /// <summary>
        /// Stops every music, sound and UI sound; the volumes are left as they are.
        /// </summary>
        public static void ResetManager()
        {
            StopAll(mMusicAudios);
            StopAll(mSoundAudios);
            StopAll(mUISoundAudios);
        }

        /// <summary>
        /// Called by Audio.Stop to drop the audio from its list.
        /// </summary>
        internal static void RemoveAudio(Audio audio)
        {
            GetAudios(audio.Type).Remove(audio.AudioID);
        }

        internal static float GetKindVolume(Audio.AudioType type)
        {
            return type == Audio.AudioType.Music ? mGlobalMusicVolume : mGlobalSoundsVolume;
        }

        private void Update()
        {
            // Real time, so that fades and clean-up go on while timeScale is 0.
            float deltaTime = Time.unscaledDeltaTime;
            UpdateAudios(mMusicAudios, deltaTime);
            UpdateAudios(mSoundAudios, deltaTime);
            UpdateAudios(mUISoundAudios, deltaTime);

            AudioSourcePool.Update();
        }

        private static int Play(Audio.AudioType type, AudioClip clip, float volume, bool loop, float atTime, Vector3? worldPos)
        {
            var audioSource = AudioSourcePool.Get(worldPos);
            var audio = new Audio(mNextAudioID++, type, clip, audioSource, worldPos.HasValue, volume);
            GetAudios(type).Add(audio.AudioID, audio);
            audio.Play(loop, atTime);

            return audio.AudioID;
        }

        private static Dictionary<int, Audio> GetAudios(Audio.AudioType type)
        {
            switch (type)
            {
                case Audio.AudioType.Music:
                    return mMusicAudios;
                case Audio.AudioType.Sound:
                    return mSoundAudios;
                default:
                    return mUISoundAudios;
            }
        }

        private static Audio Find(Dictionary<int, Audio> audios, int audioID)
        {
            Audio audio;
            return audios.TryGetValue(audioID, out audio) ? audio : null;
        }

        private static void StopAll(Dictionary<int, Audio> audios)
        {
            mAudioBuffer.Clear();
            mAudioBuffer.AddRange(audios.Values);
            foreach (var audio in mAudioBuffer)
            {
                audio.Stop();
            }
            mAudioBuffer.Clear();
        }

        private static void UpdateAudios(Dictionary<int, Audio> audios, float deltaTime)
        {
            mAudioBuffer.Clear();
            mAudioBuffer.AddRange(audios.Values);
            foreach (var audio in mAudioBuffer)
            {
                audio.Update(deltaTime);
                if (audio.IsFinished())
                {
                    audio.Stop();
                }
            }
            mAudioBuffer.Clear();
        }

        private static void ApplyAllVolumes()
        {
            foreach (var audio in mMusicAudios.Values)
                audio.ApplyVolume();
            foreach (var audio in mSoundAudios.Values)
                audio.ApplyVolume();
            foreach (var audio in mUISoundAudios.Values)
                audio.ApplyVolume();
        }
    }
}
