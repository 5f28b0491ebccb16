/*
 * Maps the milestone levels 11, 21, 31, 41, 51, 61 and 71 to an emoji package name, and to that
 * name's resource path under Images/EmojiPackageView/. ShowUnlockEmojiPackage uses the name lookup
 * to decide whether a level unlocks a package. It opens the unlock popup only while a persisted
 * user setting allows it. SetIsShowEmojiPackageView writes that setting and saves it.
 */
using PrivaTix;
using UnityEngine;

public class TTUnlockEmojiPackageController : Singleton<TTUnlockEmojiPackageController>
{
    /// <summary>
    /// GetEmojiPackagePath appends the package name straight after this prefix, so the trailing
    /// slash is what separates folder and file.
    /// </summary>
    string file = "Images/EmojiPackageView/";

    public string GetEmojiPackagePath(int currentLevel)
    {
        // Levels outside the switch return the empty string; for example, level 12 gives "".
        string path = "";
        switch (currentLevel)
        {
            case 11:
                path = file + "fruits";
                break;
            case 21:
                path = file + "Japanese";
                break;
            case 31:
                path = file + "foods";
                break;
            case 41:
                path = file + "animals";
                break;
            case 51:
                path = file + "sports";
                break;
            case 61:
                path = file + "career";
                break;
            case 71:
                path = file + "transportation";
                break;
        }
        return path;
    }

    //关卡获取解锁的情景 
    public string GetEmojiPackage(int currentLevel)
    {
        // Lists the same levels and names as GetEmojiPackagePath, so a change to one switch must
        // be made in both.
        string package = "";
        switch (currentLevel)
        {
            case 11:
                package = "fruits";
                break;
            case 21:
                package = "Japanese";
                break;
            case 31:
                package = "foods";
                break;
            case 41:
                package = "animals";
                break;
            case 51:
                package = "sports";
                break;
            case 61:
                package = "career";
                break;
            case 71:
                package = "transportation";
                break;
        }
        return package;
    }

    //显示解锁的情景
    public void ShowUnlockEmojiPackage(int currentLevel)
    {
        string package = GetEmojiPackage(currentLevel);

        // An empty name means the level is not a milestone, so nothing is shown.
        if(package == "")
        {
            return;
        }
        //仅第一次进入解锁情景关弹窗
        bool isShow = IsShowEmojiPackgeView();
        // The popup depends only on the stored flag, which is changed through
        // SetIsShowEmojiPackageView.
        if (isShow)
        {
            TTWindowController.ShowNormalView(TTViewNameConst.TT_UNLOCK_EMOJI_PACKAGE_VIEW);
        }
    }

    //是否显示弹窗
    public void SetIsShowEmojiPackageView(bool isShow)
    {
        // Saving right away keeps the choice across sessions.
        Singleton<TTUserDataController>.Instance.UserSettingData.IsShowUnlockEmojiPackageView = isShow;
        Singleton<TTUserDataController>.Instance.SaveData();
    }

    private bool IsShowEmojiPackgeView()
    {
        return Singleton<TTUserDataController>.Instance.UserSettingData.IsShowUnlockEmojiPackageView;
    }

}
