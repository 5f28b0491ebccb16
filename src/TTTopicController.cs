/*
 * Passes topic queries and changes straight through to a TTTopicSummary asset loaded from
 * Resources, which holds unlock state, prices, paths, the selected topic and the current index.
 * Init must run before any other call, since every method except GetCurrentTopicCount reads
 * topicSummary.
 */
using System.Collections.Generic;

using DG.Tweening;

using BrameTo;

using BranoLio;

using TMPro;

using PrivaTix;

using I2.Loc;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 题库控制器
/// 【update】
/// </summary>
public class TTTopicController : Singleton<TTTopicController>
{
    private Dictionary<int, string> topic;

    private Dictionary<int, string> preview;

    private string topicFile = "Images/HomeView/home_bg_";

    private string previewFile = "Images/TopicView/topic_";
    
    // 总计topic数  
    private int currentTopicCount = 24;

    private TTTopicSummary topicSummary;

    /// <summary>
    /// Returns the fixed 24, not a count taken from the summary asset.
    /// </summary>
    public int GetCurrentTopicCount()
    {
        return currentTopicCount;
    }

    public void Init()
    {
        LoadTopicSummaryAssets();
    }

    public void LoadTopicSummaryAssets()
    {
        // The asset must exist at Data/Topic/TTTopicSummary under Resources; if the load yields
        // null, the next line throws.
        topicSummary = Resources.Load<TTTopicSummary>("Data/Topic/TTTopicSummary"); 

        topicSummary.Init();
    }

    public string GetTopicPreviewPathByIndex(int index)
    {
        return topicSummary.GetTopicPreviewById(index);
    }

    public string GetTopicPathByIndex(int index)
    {
        return topicSummary.GetTopicPathById(index);
    }

    public int GetTopicCostCoinByIndex(int index)
    {
        return topicSummary.GetTopicPriceById(index);
    }

    /// <summary>
    /// Unlocks the topic and, when selected is true, also makes it the selected topic;
    /// PureUnlockNewTopic only unlocks.
    /// </summary>
    public void UnlockNewTopic(int index,bool selected)
    {
        topicSummary.SetUnlockTopicById(index, true);

        if (selected)
        {
            SetSelectedTopic(index);
        }
    }

    public void PureUnlockNewTopic(int index)
    {
        topicSummary.SetUnlockTopicById(index, true);
    }

    public void LockTopic(int index)
    {
        // Passing false relocks the topic in the summary; the controller keeps no state of its own
        // to update.
        topicSummary.SetUnlockTopicById(index,false);
    }

    public void SetSelectedTopic(int index)
    {
        topicSummary.SetSelectedTopic(index);
    }

    public int GetSelectedTopic()
    {
        return topicSummary.GetSelectedTopic();
    }

    public void SetCurrentTopicIndex(int index)
    {
        topicSummary.SetCurrentTopicIndex(index);
    }

    public int GetCurrentTopicIndex()
    {
        return topicSummary.GetCurrentTopicIndex();
    }

    public bool IsUnlocked(int index)
    {
        return topicSummary.CheckIsTopicUnlockById(index);
    }

    public bool IsDailyBonus(int index)
    {
        return topicSummary.CheckIsDailyBonus(index);
    }

    public int GetUnlockTopicCount()
    {
        return topicSummary.GetUnlockTopicCount();
    }

    public void ResetTopic()
    {
        topicSummary.ReloadTopic();
    }
}
