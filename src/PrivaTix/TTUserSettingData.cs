/*
 * Holds user settings and persists them through the ES3 helper, using one key per value. The
 * settings cover the music, sound and vibration switches, a device id, an app run count, the
 * selected and unlocked emoji packages and topics, and the stack space unlock state. Init only
 * calls Load, and Save writes every persisted value back under the same keys. The three switches
 * and the run count have private setters, so outside code changes them only through the four
 * mutator methods. Those methods update memory only, and the changes persist once Save is called.
 */
using BranoLio;
using System;
using System.Collections.Generic;

namespace PrivaTix
{
    public class TTUserSettingData : TTUserDataBase
    {
        /// <summary>
        /// Each key string is shared by Save and Load, so both must change together.
        /// </summary>
        public const string TIMOJI_SETTING_MUISC = "TIMOJI_SETTING_MUISC";
        public const string TIMOJI_SETTING_SOUND = "TIMOJI_SETTING_SOUND";
        public const string TIMOJI_SETTING_VIBRATION = "TIMOJI_SETTING_VIBRATION";
        public const string TIMOJI_DEVICE_OPEN_ID = "TIMOJI_DEVICE_OPEN_ID";
        public const string TIMOJI_APP_RUN_COUNT = "TIMOJI_APP_RUN_COUNT";

        //EmojiPackage
        public const string TIMOJI_USER_SELECTED_EMOJI_PACKAGE = "TIMOJI_USER_SELECTED_EMOJI_PACKAGE";
        public const string TIMOJI_USER_UNLOCKED_EMOJI_PACKAGE = "TIMOJI_USER_UNLOCKED_EMOJI_PACKAGE";
        
        public const string TIMOJI_USER_SELECTED_TOPIC = "TIMOJI_USER_SELECTED_TOPIC";
        public const string TIMOJI_USER_UNLOCKED_TOPIC = "TIMOJI_USER_UNLOCKED_TOPIC";
        public const string TIMOJI_USER_TOPIC_INDEX = "TIMOJI_USER_TOPIC_INDEX";


        public const string TIMOJI_USER_STACK_SPACE_UNLOCK = "TIMOJI_USER_STACK_SPACE_UNLOCK";

        public const string TIMOJI_USER_STACK_SPACE_UNLOCK_VIDEO_TIME =
            "TIMOJI_USER_STACK_SPACE_UNLOCK_VIDEO_TIME";

        public const string TIMOJI_USER_STACK_SPACE_UNLOCK_LEFT_TIMES = "TIMOJI_USER_STACK_SPACE_UNLOCK_LEFT_TIMES";
        public const string TIMOJI_IS_SHOW_UNLOCK_EMOJI_VIEW = "TIMOJI_IS_SHOW_UNLOCK_EMOJI_VIEW";

        /// <summary>
        /// This is the fallback list for UnlockedTopic. Its single entry, 1, matches the
        /// SelectedTopic fallback, so on a fresh store the selected topic is among the unlocked
        /// ones.
        /// </summary>
        private readonly List<int> _defaultUnlockedTopicList = new List<int> { 1 };
        /// <summary>
        /// This is the fallback list for UnlockedEmojiPackage. Its single entry, "default", matches
        /// the SelectedEmojiPackage fallback, so a fresh store selects a package that is already
        /// unlocked.
        /// </summary>
        private readonly List<string> _defaultUnlockedEmojiPackage = new List<string> { "default" };
        /// <summary>
        /// Outside this class, the value changes only through ChangeMusicState, and inside it also
        /// through Load. The same pattern holds for sound, vibration and AppRunCount.
        /// </summary>
        public bool IsMusicOn { get; private set; }
        public bool IsSoundOn { get; private set; }
        public bool IsVibrationOn { get; private set; }
        public int AppRunCount { get; private set; }
        public string OpenId { get; set; }
        public string SelectedEmojiPackage { get; set; }
        public List<string> UnlockedEmojiPackage { get; set; }
        public int SelectedTopic { get; set; }
        public List<int> UnlockedTopic { get; set; }
        public int TopicIndex { get; set; }
        public bool IsStackSpaceUnlock { get; set; }
        /// <summary>
        /// Unlike most values here, these two are plain public fields, but Save and Load still
        /// persist them.
        /// </summary>
        public DateTime UnlockStackSpaceVideoTime;
        public int UnlockStackSpaceLeftTimes;
        public bool IsShowUnlockEmojiPackageView { get; set; }
        private Dictionary<int,int> tryWallPaper = new Dictionary<int,int>();
        private int tryTimes;

        public void Init()
        {
            this.Load();
        }

        /// <summary>
        /// Writes fourteen values, one call per persisted member. Each needs a matching Load line
        /// with the same key and type.
        /// </summary>
        public override void Save()
        {
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<bool>(TIMOJI_SETTING_MUISC, this.IsMusicOn);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<bool>(TIMOJI_SETTING_SOUND, this.IsSoundOn);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<bool>(TIMOJI_SETTING_VIBRATION, this.IsVibrationOn);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<string>(TIMOJI_DEVICE_OPEN_ID, this.OpenId);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<int>(TIMOJI_APP_RUN_COUNT, this.AppRunCount);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<string>(TIMOJI_USER_SELECTED_EMOJI_PACKAGE,
                this.SelectedEmojiPackage);
            // The list is stored as a whole under one key, so entries appended in memory persist
            // only when Save runs.
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<List<string>>(TIMOJI_USER_UNLOCKED_EMOJI_PACKAGE,
                this.UnlockedEmojiPackage);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<int>(TIMOJI_USER_SELECTED_TOPIC, this.SelectedTopic);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<List<int>>(TIMOJI_USER_UNLOCKED_TOPIC,
                this.UnlockedTopic);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<int>(TIMOJI_USER_TOPIC_INDEX, this.TopicIndex);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<bool>(TIMOJI_USER_STACK_SPACE_UNLOCK,
                this.IsStackSpaceUnlock);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<DateTime>(TIMOJI_USER_STACK_SPACE_UNLOCK_VIDEO_TIME,
                this.UnlockStackSpaceVideoTime);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<int>(TIMOJI_USER_STACK_SPACE_UNLOCK_LEFT_TIMES,
                this.UnlockStackSpaceLeftTimes);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save<bool>(TIMOJI_IS_SHOW_UNLOCK_EMOJI_VIEW,
                this.IsShowUnlockEmojiPackageView);
        }

        /// <summary>
        /// Fallbacks for a fresh store: all three switches on, run count 0, selected and unlocked
        /// emoji package "default", selected topic 1 with topic 1 unlocked, topic index 1, stack
        /// space locked, and five remaining unlock times.
        /// </summary>
        protected override void Load()
        {
            IsMusicOn = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<bool>(TIMOJI_SETTING_MUISC, true);
            IsSoundOn = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<bool>(TIMOJI_SETTING_SOUND, true);
            IsVibrationOn = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<bool>(TIMOJI_SETTING_VIBRATION, true);
            OpenId = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<string>(TIMOJI_DEVICE_OPEN_ID, "");
            AppRunCount = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<int>(TIMOJI_APP_RUN_COUNT, 0);
            SelectedEmojiPackage =
                Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<string>(TIMOJI_USER_SELECTED_EMOJI_PACKAGE,
                    "default");
            UnlockedEmojiPackage = Singleton<EasyDataHelper>.Instance.GetES3Helper()
                .Load<List<string>>(TIMOJI_USER_UNLOCKED_EMOJI_PACKAGE, _defaultUnlockedEmojiPackage);
            SelectedTopic = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<int>(TIMOJI_USER_SELECTED_TOPIC, 1);
            UnlockedTopic = Singleton<EasyDataHelper>.Instance.GetES3Helper()
                .Load<List<int>>(TIMOJI_USER_UNLOCKED_TOPIC, _defaultUnlockedTopicList);
            TopicIndex = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<int>(TIMOJI_USER_TOPIC_INDEX, 1);
            IsStackSpaceUnlock =
                Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<bool>(TIMOJI_USER_STACK_SPACE_UNLOCK, false);
            // This fallback is a fixed DateTime built in code. Unlike the playground time in the
            // level data, it does not depend on the day Load runs.
            UnlockStackSpaceVideoTime = Singleton<EasyDataHelper>.Instance.GetES3Helper()
                .Load<DateTime>(TIMOJI_USER_STACK_SPACE_UNLOCK_VIDEO_TIME, new DateTime(1970, 1, 1, 0, 0, 0));
            UnlockStackSpaceLeftTimes =
                Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<int>(TIMOJI_USER_STACK_SPACE_UNLOCK_LEFT_TIMES, 5);
            IsShowUnlockEmojiPackageView =
                Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<bool>(TIMOJI_IS_SHOW_UNLOCK_EMOJI_VIEW, false);
        }

        /// <summary>
        /// Sets the in-memory value only. The change persists once Save is called.
        /// </summary>
        public void ChangeMusicState(bool isOn)
        {
            IsMusicOn = isOn;
        }

        public void ChangeSoundState(bool isOn)
        {
            IsSoundOn = isOn;
        }

        public void ChangeVibrationState(bool isOn)
        {
            IsVibrationOn = isOn;
        }

        /// <summary>
        /// Called once per counted launch, and it persists only through a later Save. In C#'s
        /// default unchecked context, incrementing past int.MaxValue wraps to int.MinValue.
        /// </summary>
        public void IncreaseAppRunCount()
        {
            AppRunCount += 1;
        }
    }
}
