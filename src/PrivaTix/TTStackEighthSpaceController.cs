/*
 * Switches the stack's eighth slot on or off in saved settings, by coins, by rewarded video or
 * directly. Every path saves and then refreshes the unlock button through the stack controller so
 * it matches the new flag.
 */
using System;

namespace PrivaTix
{
    public class TTStackEighthSpaceController : Singleton<TTStackEighthSpaceController>
    {
        public const int UnlockStackSpaceCostCoin = 300;
        public void UnlockEighthSpace () {
            Singleton<TTUserDataController>.Instance.UserSettingData.IsStackSpaceUnlock = true;
            Singleton<TTUserDataController>.Instance.SaveData();
            Singleton<TTStackController>.Instance.UpdateUnlockEighthSpace();
        }
        public void UnlockEighthSpaceByCoins () {
            // Subtracts the 300-coin cost from the user's coins before marking the slot unlocked.
            Singleton<TTUserDataController>.Instance.UserBackPackData.UserCoin -= UnlockStackSpaceCostCoin;
            Singleton<TTUserDataController>.Instance.UserSettingData.IsStackSpaceUnlock = true;
            Singleton<TTUserDataController>.Instance.SaveData();
            Singleton<TTStackController>.Instance.UpdateUnlockEighthSpace();
        }

        public void UnlockEighthSpaceByVideo()
        {
            // Uses up one remaining video unlock and records the device's local time of the
            // unlock.
            Singleton<TTUserDataController>.Instance.UserSettingData.UnlockStackSpaceLeftTimes -= 1;
            Singleton<TTUserDataController>.Instance.UserSettingData.UnlockStackSpaceVideoTime = DateTime.Now;
            Singleton<TTUserDataController>.Instance.UserSettingData.IsStackSpaceUnlock = true;
            Singleton<TTUserDataController>.Instance.SaveData();
            Singleton<TTStackController>.Instance.UpdateUnlockEighthSpace();
        }

        /// <summary>
        /// Relocking shrinks IsFull's capacity from 8 back to 7.
        /// </summary>
        public void LockEighthSpace () {
            Singleton<TTUserDataController>.Instance.UserSettingData.IsStackSpaceUnlock = false;
            Singleton<TTUserDataController>.Instance.SaveData();
            Singleton<TTStackController>.Instance.UpdateUnlockEighthSpace();
        }
    }
}
