/*
 * Holds the shared state of the mini-game hub: unlock thresholds compared with the player's
 * highest unlocked level, the current mini-game type that other controllers branch on, and daily
 * play counts kept in user data. InitController must run first. It sets the type to LinkUp, reads
 * whether the unlock popup was already shown, and raises the watermelon threshold from 0 to 16
 * when the language code lacks "cn". RefreshTinyGamePlayTimes refills the counts once per calendar
 * day.
 */
using System;
using System.Collections.Generic;
using BrameTo;
using BranoLio;
using PrivaTix;
using LitJson;
using I2.Loc;
using UnityEngine;


public class TTPlaygroundController : Singleton<TTPlaygroundController>
{
    /// <summary>
    /// A game unlocks once MaxUnlockLevel reaches its threshold plus one, so 16 needs level 17 and
    /// 0 needs level 1; the fields are static, so the change in InitController holds for later
    /// calls.
    /// </summary>
    public static int unlockLevel = 16;
    public static int unlockWatermelonLevel = 0;
    public static int unlockZumaLevel = 16;
    public static int unlockKlotskiLevel = 16;

    private TinyGameType gameType;
    private bool isShowedUnlockView = false;

    private bool isTutorialAniPause;

    public List<Action> PauseTutorialList = null;
    public List<Action> ContinueTutorialList = null;

    public bool IsPlayGroundUnlock()
    {
        return TTUserDataController.Instance.UserLevelData.MaxUnlockLevel >= (unlockLevel + 1);
    }

    public bool IsWatermelonUnlock()
    {
        return TTUserDataController.Instance.UserLevelData.MaxUnlockLevel >= (unlockWatermelonLevel + 1);
    }

    public bool IsZumaUnlock()
    {
        return TTUserDataController.Instance.UserLevelData.MaxUnlockLevel >= (unlockZumaLevel + 1);
    }

    public bool IsKlotskiUnlock()
    {
        return TTUserDataController.Instance.UserLevelData.MaxUnlockLevel >= (unlockKlotskiLevel + 1);
    }

    public void InitController()
    {
        gameType = TinyGameType.LinkUp;
        isTutorialAniPause = false;

        isShowedUnlockView = TTUserDataController.Instance.UserLevelData.IsShowPlaygroundUnlockView;

        PauseTutorialList = new List<Action>();
        ContinueTutorialList = new List<Action>();

        //if不是中文
        if (!I2.Loc.LocalizationManager.CurrentLanguageCode.ToLower().Contains("cn"))
        {
            unlockWatermelonLevel = 16;
        }

    }

    public void SetTinyGameType(TinyGameType type)
    {
        gameType = type;
    }

    public TinyGameType GetTinyGameType()
    {
        return gameType;
    }

    public void ShowUnlockView()
    {
        // Shows the popup only once: the flag is set in memory and saved in user data, where
        // InitController reads it back.
        if (TTUserDataController.Instance.UserLevelData.MaxUnlockLevel >= (unlockLevel + 1) && !isShowedUnlockView)
        {
            TTWindowController.ShowPopupView(TTViewNameConst.TT_PLAYGROUND_UNLOCK_VIEW);
            this.isShowedUnlockView = true;
            TTUserDataController.Instance.UserLevelData.IsShowPlaygroundUnlockView = true;
            TTUserDataController.Instance.SaveData();
        }
    }

    public void RefreshTinyGamePlayTimes()
    {
        // Runs at most once per calendar day, stamping the current time and refilling each of the
        // three counts to 4.
        if(LastPlayDayIsNotToday(TTUserDataController.Instance.UserLevelData.LastTimeEnterPlayGround))
        {
            TTUserDataController.Instance.UserLevelData.LastTimeEnterPlayGround = DateTime.Now;
            TTUserDataController.Instance.UserLevelData.ZumaPlayTimes = 4;
            TTUserDataController.Instance.UserLevelData.KlotskiPlayTimes = 4;
            TTUserDataController.Instance.UserLevelData.WatermelonPlayTimes = 4;
            TTUserDataController.Instance.SaveData();
        }
    }

    public bool LastPlayDayIsNotToday(DateTime day)
    {
        int year = day.Year;
        int month = day.Month;
        int date = day.Day;

        // Compares year, month and day against local DateTime.Now, so any later time on the same
        // day counts as today.
        if (year != DateTime.Now.Year || month != DateTime.Now.Month || date != DateTime.Now.Day)
        {
            return true;
        }

        return false;
    }

    public void RefreshTinyGameTimesText()
    {
        // If this path is missing, titleNode is null and the loop throws; only active list items
        // get RefreshLeftTimes.
        var titleNode = GameObject.Find("GameList/ScrollView_TopToBottom/Viewport/Content");

        for (int i = 0; i < titleNode.transform.childCount; i++)
        {
            var child = titleNode.transform.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                child.transform.GetComponent<TinyGame>().RefreshLeftTimes();
            }
        }
        
    }

    #region video state

    /// <summary>
    /// Each of these three is true only when its stored count is exactly 1, not at 0 or above 1.
    /// </summary>
    public bool isZumaVideoPlay()
    {
        var vallue = false;
        if (TTUserDataController.Instance.UserLevelData.ZumaPlayTimes == 1)
        {
            vallue = true;
        }
        return vallue;
    }

    public bool isKlotskiVideoPlay()
    {
        var vallue = false;
        if (TTUserDataController.Instance.UserLevelData.KlotskiPlayTimes == 1)
        {
            vallue = true;
        }
        return vallue;
    }


    public bool isWatermelonVideoPlay()
    {
        var vallue = false;
        if (TTUserDataController.Instance.UserLevelData.WatermelonPlayTimes == 1)
        {
            vallue = true;
        }
        return vallue;
    }

    #endregion


    public void PauseTutorial()
    {
    }

    public void ContinueTutorial()
    {
    }

    public void ResetActions()
    {
        // Needs InitController first, since it creates both lists.
        PauseTutorialList.Clear();
        ContinueTutorialList.Clear();
    }

    public bool IsTutorialPause()
    {
        return isTutorialAniPause;
    }
}
