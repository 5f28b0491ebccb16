/*
 * Gives each game sound a string key and wraps the BranoLio audio calls, so game code plays every
 * effect through one named method that ends in the private PlaySound helper. The music and sound
 * switches write the choice into the user settings held by TTUserDataController and mute the
 * matching HQSound channel. Background music plays only while the stored music setting is on.
 * PreloadAll asks HQSound to preload the clip for every key declared here.
 */
using BranoLio;
using UnityEngine;

namespace PrivaTix
{
    public class TTSoundController
    {
        //Music
        public const string GameBgMusic = "TTBackgroundMusic";

        //SoundEffect
        public const string ButtonClick = "TTButtonClick";
        public const string LevelCompleted = "TTLevelCompleted";
        public const string LevelFailed = "TTLevelFailed";
        public const string RemoveTile = "TTRemoveTile";
        public const string TileClick = "TTTileClick";
        public const string TilesEnter = "TTTilesEnter";
        public const string Refresh = "TTRefresh";
        public const string ReceiveCoins = "TTCoins";
        public const string Warning = "TTWarning";

        public const string Drop = "drop";
        public const string Merge = "merge";
        public const string MergeWatermelon = "merge_watermelon";

        /// <summary>
        /// A new sound key also needs a line here, or this method will not preload it.
        /// </summary>
        public static void PreloadAll()
        {
            HQSound.PreloadAudioClip(GameBgMusic);
            HQSound.PreloadAudioClip(ButtonClick);
            HQSound.PreloadAudioClip(LevelCompleted);
            HQSound.PreloadAudioClip(LevelFailed);
            HQSound.PreloadAudioClip(RemoveTile);
            HQSound.PreloadAudioClip(TileClick);
            HQSound.PreloadAudioClip(TilesEnter);
            HQSound.PreloadAudioClip(Refresh);
            HQSound.PreloadAudioClip(ReceiveCoins);
            HQSound.PreloadAudioClip(Warning);
            

            HQSound.PreloadAudioClip(Drop);
            HQSound.PreloadAudioClip(Merge);
            HQSound.PreloadAudioClip(MergeWatermelon);
        }
        
        public static BranoLio.Audio GetSoundAudio(int audioID)
        {
            return SoundManager.GetSoundAudio(audioID);
        }

        /// <summary>
        /// The old value is read before the setting changes, so turning music on restarts the
        /// background track only when it was off before. Turning it on while it is already on
        /// leaves the current track playing. Turning it off both mutes the channel and stops all
        /// music right away.
        /// </summary>
        public static void ChangeMusicState(bool isOn)
        {
            var oldState = Singleton<TTUserDataController>.Instance.UserSettingData.IsMusicOn;
            Singleton<TTUserDataController>.Instance.UserSettingData.ChangeMusicState(isOn);
            HQSound.setMusicMute(!isOn);
            if(!isOn)
            {
                SoundManager.StopAllMusic();
            }
            else
            {
                if(!oldState)
                {
                    // PlayGameBgMusic checks IsMusicOn again, so the track starts only if the
                    // settings call above has stored the new value.
                    PlayGameBgMusic();
                }
            }
        }

        /// <summary>
        /// Unlike the music switch, nothing is stopped here: sounds that are already playing are
        /// only muted.
        /// </summary>
        public static void ChangeSoundState(bool isOn)
        {
            Singleton<TTUserDataController>.Instance.UserSettingData.ChangeSoundState(isOn);
            HQSound.setSoundMute(!isOn);
        }

        public static void PlayGameBgMusic()
        {
            if(Singleton<TTUserDataController>.Instance.UserSettingData.IsMusicOn)
            {
                // Stopping first keeps a second copy of the background track from playing over the
                // first when this is called again.
                SoundManager.StopAllMusic();
                int musicId = HQSound.PlayMusic(GameBgMusic, 1);
                // The id returned by PlayMusic is used to look up the playing audio so its volume
                // can be set.
                var musicAudio = SoundManager.GetMusicAudio(musicId);
                musicAudio.SetVolume(1f, 2f);
            }
        }

        public static void StopGameBgMusic()
        {
            // When the music setting is off, no call is made.
            if(Singleton<TTUserDataController>.Instance.UserSettingData.IsMusicOn)
            {
                SoundManager.StopAllMusic();
            }
        }

        public static void PlayButtonClick()
        {
            PlaySound(ButtonClick);
        }

        public static void PlayLevelCompleted()
        {
            PlaySound(LevelCompleted);
        }

        public static void PlayLevelFailed()
        {
            PlaySound(LevelFailed);
        }

        public static void PlayRemoveTile()
        {
            PlaySound(RemoveTile);
        }

        /// <summary>
        /// This is the only play method that returns the sound id. Its ignoreDup defaults to true,
        /// while PlaySound defaults it to false, so tile clicks pass true unless the caller asks
        /// otherwise.
        /// </summary>
        public static int PlayTileClick(bool ignoreDup = true)
        {
            return PlaySound(TileClick, ignoreDup: ignoreDup);
        }

        public static void PlayTilesEnter()
        {
            PlaySound(TilesEnter);
        }

        public static void PlayRefresh()
        {
            PlaySound(Refresh);
        }

        public static void PlayReceiveCoins()
        {
            PlaySound(ReceiveCoins);
        }

        public static void PlayWarning()
        {
            PlaySound(Warning);
        }
        
        
        public static void PlayDrop()
        {
            PlaySound(Drop);
        }

        public static void PlayMerge()
        {
            PlaySound(Merge);
        }
        public static void PlayMergeWatermelon()
        {
            PlaySound(MergeWatermelon);
        }

        /// <summary>
        /// Every play method here passes loop false and volume 1.0. The id that HQSound returns is
        /// passed back, but only PlayTileClick returns it to its caller.
        /// </summary>
        private static int PlaySound(string soundName, bool loop = false, float volume = 1.0f, bool ignoreDup = false)
        {
            return HQSound.PlaySound(soundName, loop, volume, ignoreDup);
        }
    }
}
