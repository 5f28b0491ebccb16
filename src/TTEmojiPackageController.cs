/*
 * Forwards every call to a TTEmojiPackageSummary asset loaded from Resources, addressing packages
 * by name or by their index in the summary's configured order. Init must run first; until then the
 * summary field is null and every other method throws.
 */
using BrameTo;
using UnityEngine;

public class TTEmojiPackageController : Singleton<TTEmojiPackageController>
{
    private TTEmojiPackageSummary emojiPackageSummary;

    public void Init()
    {
        LoadEmojiPackageSummaryAssets();
    }

    /// <summary>
    /// 加载表情包汇总
    /// </summary>
    public void LoadEmojiPackageSummaryAssets()
    {
        // Resources.Load gives null when nothing is at this path, and the Init call below would
        // then throw.
        emojiPackageSummary = Resources.Load<TTEmojiPackageSummary>("Data/EmojiPackage/EmojiPackageSummary");
        emojiPackageSummary.Init();
    }

    public string GetSelectedEmojiPackage()
    {
        return emojiPackageSummary.GetSelectedEmojiPackage();
    }

    public void SetSelectedEmojiPackage(string name)
    {
        emojiPackageSummary.SetSelectedEmojiPackage(name);
    }

    //通过索引获得表情包，注意索引是表情包配置的顺序
    public string GetEmojiPackageByIndex(int index)
    {
        return emojiPackageSummary.GetEmojiPackageNameById(index);
    }

    //获得表情包的路径
    public string GetEmojiPackagePathByIndex(int index)
    {
        return emojiPackageSummary.GetEmojiPackagePathById(index);
    }
    
    //通过表情包名称获得关联题材
    public int GetEmojiPackageRelatedTopicIndex(string emojiPackage)
    {
        return emojiPackageSummary.GetEmojiPackageRelatedTopicByName(emojiPackage);
    }

    //通过表情包获得表情包是否解锁
    public bool IsEmojiPackageUnlockByName(string name)
    {
        return emojiPackageSummary.CheckIsEmojiPackageUnlockByName(name);
    }
    
    //通过索引获得表情包是否解锁
    public bool IsEmojiPackageUnlockByIndex(int index)
    {
        return emojiPackageSummary.CheckIsEmojiPackageUnlockById(index);
    }
    
    //通过名称设置表情包解锁
    public void SetUnlockEmojiPackageByName(string name, bool isUnlock, bool isSelected = true)
    {
        emojiPackageSummary.SetUnlockEmojiPackageByName(name, isUnlock, isSelected);
    }

    //重置表情包
    public void ResetEmojiPackage()
    {
        // Resetting is left to the summary's ReloadEmojiPackage; this controller keeps no state
        // besides the summary reference.
        emojiPackageSummary.ReloadEmojiPackage();
    }
}
