/*
 * Plays sounds by name on top of SoundManager. A name is turned into an AudioClip through a static
 * cache that AssetUtils.Get fills. The clip is then routed by SoundType to music, effect or UI
 * playback, and the returned audio ID is what StopAudio, GetAudio and SetSingleAudioVolume take
 * later. Muting sets SoundManager's global volumes to 0 or 1. Backgrounding the app, or the iOS
 * pause and resume hooks, pause or resume all music and mute or unmute the global volume together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BranoLio;

namespace BranoLio
{
public sealed class HQSound : SoundManager
{
    public enum SoundType
    {
        Music, Sound, UISound
    }

    /// <summary>
    /// Shared by all callers; nothing in this class removes entries. A null clip returned by the
    /// loader is cached as well.
    /// </summary>
    static Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();

    public static AudioClip GetAudioClip(string soundName)
    {
        AudioClip audio;
        // A null soundName would throw here, so the main PlaySound overload checks for null before
        // calling this.
        if (audioClips.TryGetValue(soundName, out audio))
            return audio;

        AudioClip clip = BranoLio.AssetUtils.Get<AudioClip>(soundName, "Sounds");
        audioClips.Add(soundName, clip);
        return clip;
    }

    public static void setMute(bool mute = true)
    {
        // Only 0 or 1 is ever set, so unmuting restores full volume rather than any earlier level.
        SoundManager.globalVolume = mute ? 0 : 1;
    }

    public static void setSoundMute(bool mute = true)
    {
        SoundManager.globalSoundsVolume = mute ? 0 : 1;
    }

    public static void setMusicMute(bool mute = true)
    {
        SoundManager.globalMusicVolume = mute ? 0 : 1;
    }

    /// <summary>
    /// 背景音乐
    /// </summary>
    public static int PlayMusic(string soundName, float volume = 1, bool loop = true, float atTime = 0)
    {
        return PlaySound(soundName, SoundType.Music, volume, loop, atTime);
    }

    /// <summary>
    /// UI按钮音
    /// </summary>
    public static int PlayUISound(string soundName, float volume = 1)
    {
        return PlaySound(soundName, SoundType.UISound, volume);
    }

    /// <summary>
    /// 音效
    /// </summary>
    public static int PlaySound(string soundName, bool loop = false, float volume = 1, bool ignoreDup = false)
    {
        // Plays from the start with no world position, and forwards ignoreDup to SoundManager.
        return PlaySound(soundName, SoundType.Sound, volume, loop, 0, null, ignoreDup);
    }

    public static int PlaySound(string soundName, float volume, bool loop = false, float atTime = 0)
    {
        return PlaySound(soundName, SoundType.Sound, volume, loop, atTime);
    }

    public static int Play3DSound(string soundName, float volume, Vector3 worldPos, bool loop = false, float atTime = 0)
    {
        // This is the only wrapper that passes a world position.
        return PlaySound(soundName, SoundType.Sound, volume, loop, atTime, worldPos);
    }

    #region preload
    //预加载
    public static void PreloadAudioClip(string soundName)
    {
        // Fills the cache the same way GetAudioClip does, so a later play finds the clip without
        // loading it.
        if (!audioClips.ContainsKey(soundName))
        {
            AudioClip clip = BranoLio.AssetUtils.Get<AudioClip>(soundName, "Sounds");
            audioClips.Add(soundName, clip);
        }
    }
    #endregion

    public static int PlaySound(string soundName, SoundType type, float volume = 1,
        bool loop = false, float atTime = 0, Vector3? worldPos = null , bool ignoreDuplicate = false)
    {
        // Stays -1 for a null name or for a type outside the three cases below.
        int audioID = -1;
        if (soundName == null)
            return audioID;

        var clip = GetAudioClip(soundName);

        switch (type)
        {
            case SoundType.Music:
                // Resolves to SoundManager's clip-based PlayMusic, not the string overload above.
                audioID = PlayMusic(clip, volume, loop, false, atTime);
                break;
            case SoundType.Sound:
                audioID = SoundManager.PlaySound(clip, volume, loop, worldPos, ignoreDuplicate);
                break;
            case SoundType.UISound:
                audioID = SoundManager.PlayUISound(clip, volume);
                break;
        }
        return audioID;
    }

    public static void StopAudio(int audioID)
    {
        Audio baseAud = GetAudio(audioID);
        if (baseAud != null)
            baseAud.Stop();
    }

    public static Audio GetAudio(int audioID)
    {
        return SoundManager.GetAudio(audioID);
    }

    public static void SetSingleAudioVolume(int audioID, float volume)
    {
        Audio baseAud = GetAudio(audioID);
        if (baseAud != null)
            baseAud.SetVolume(volume);
    } 

    public static void ResetSound()
    {
        SoundManager.ResetManager();
    }


    //监测iOS应用切入后台接口&回到应用接口
    // 当应用从后台切入前台后以及首次切入前台(打开应用)，均会调用OnApplicationPause(false)
    // 当应用切入后台时，会调用OnApplicationPause(true)
    void OnApplicationPause(bool pauseStatus)
    {
        // Shares SetPlayable with the iOS hooks below, so both paths pause music and mute
        // together.
        SetPlayable(!pauseStatus);
    }


    #region iOS原生调用接口

    /// <summary>
    /// The info argument is unused; each hook returns a fixed label for the action taken.
    /// </summary>
    static String IOSClientPauseUnity(String info)
    {
        SetPlayable(false);
        return "Sound Pause";
    }

    static string IOSClientResumeUnity(string info)
    {
        SetPlayable(true);
        return "Sound Resume";
    }

    /// <summary>
    /// 关闭BGM
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    static string IOSClientShutUpBGM(string info)
    {
        // Changes only the music channel. SetPlayable changes globalVolume, not this value, so
        // music stays silent after a resume until IOSClientPlayBGM or setMusicMute(false) is
        // called.
        SoundManager.globalMusicVolume = 0;
        return "ShutUp BGM";
    }
    /// <summary>
    /// 开启BGM
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    static string IOSClientPlayBGM(string info)
    {
        SoundManager.globalMusicVolume = 1;
        return "Play BGM";
    }
    
    /// <summary>
    /// 设置播放暂停
    /// </summary>
    /// <param name="playable"></param>
    private static void SetPlayable(bool playable)
    {
        // Pausing also zeroes globalVolume, which silences effects that keep playing. Resuming
        // always sets it back to 1, overriding any earlier setMute(true).
        if (playable)
        {
            SoundManager.ResumeAllMusic();
            setMute(false);
        }
        else
        {
            SoundManager.PauseAllMusic();
            setMute(true);
        }
    }
    #endregion
}
}
