/*
 * Persists the last check-in time, last ad show time and daily check-in day count under three keys
 * through the ES3 helper. Init loads them, and each defaults to 0 when nothing is stored. Save
 * writes all three back, so property changes persist only after Save.
 */
using BrameTo;
using BranoLio;
using UnityEngine;

namespace PrivaTix
{
    public class TTUserDailyData : TTUserDataBase
    {
        public const string TIMOJI_LAST_CHECKIN_TIME = "TIMOJI_LAST_CHECKIN_TIME";
        public const string TIMOJI_LAST_ADS_SHOW_TIME = "TIMOJI_LAST_ADS_SHOW_TIME";
        public const string TIMOJI_DAILY_CHECKIN_DAYS = "TIMOJI_DAILY_CHECKIN_DAYS";

        public long LastCheckTime { set; get; }
        public int CurrentDailyCheckInDays { set; get; }
        public long LastAdsShowTime { set; get; }


        /// <summary>
        /// Public entry point for loading, since Load is protected.
        /// </summary>
        public void Init()
        {
            Load();
        }

        public override void Save()
        {
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save(TIMOJI_LAST_CHECKIN_TIME, LastCheckTime);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save(TIMOJI_LAST_ADS_SHOW_TIME, LastAdsShowTime);
            Singleton<EasyDataHelper>.Instance.GetES3Helper()
                .Save(TIMOJI_DAILY_CHECKIN_DAYS, CurrentDailyCheckInDays);
        }

        protected override void Load()
        {
            LastAdsShowTime = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load(TIMOJI_LAST_ADS_SHOW_TIME, 0);
            LastCheckTime = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load(TIMOJI_LAST_CHECKIN_TIME, 0);
            CurrentDailyCheckInDays = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load(TIMOJI_DAILY_CHECKIN_DAYS, 0);
        }
    }
}
