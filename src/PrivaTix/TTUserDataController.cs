/*
 * Holds the four parts of the user's data in one singleton, and initialises and saves them
 * together. Init must run before SaveData, which does nothing until then. After every part has
 * saved, EasyDataHelper writes all the data to file in one call.
 */
using UnityEngine;

namespace PrivaTix
{
    public class TTUserDataController : Singleton<TTUserDataController>
    {
        public TTUserSettingData UserSettingData { get; } = new TTUserSettingData();

        public TTUserLevelData UserLevelData { get; } = new TTUserLevelData();

        public TTUserBackPackData UserBackPackData { get; } = new TTUserBackPackData();

        public TTUserDailyData UserDailyData { get; } = new TTUserDailyData();

        /// <summary>
        /// Set by Init. It stops SaveData from saving parts that were never initialised.
        /// </summary>
        private bool mIsInit = false;
        public void Init()
        {
            mIsInit = true;
            UserSettingData.Init();
            UserLevelData.Init();
            UserBackPackData.Init();
            UserDailyData.Init();
        }

        public void SaveData()
        {
            if(mIsInit == false)
            {
                return;
            }
            
            UserSettingData.Save();
            UserLevelData.Save();
            UserBackPackData.Save();
            UserDailyData.Save();

            // This runs after the four Save calls, so the file holds every part's latest state.
            Singleton<BranoLio.EasyDataHelper>.Instance.SaveAllToFile();
        }
    }
}
