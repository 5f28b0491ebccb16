/*
 * Lets the player try a locked wallpaper topic on a level and later takes the trial back.
 * GetTryWallPaper picks a random locked topic. TryWallPaper unlocks and selects it and saves,
 * keeping a level-to-topic entry so the unlock can be reverted. RemoveAllTryWallPaper locks every
 * recorded topic again, reselects the current topic and refreshes the background.
 * RemoveLastLevelTryWallPaper reverts one entry.
 */
using PrivaTix;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TTTryWallPaperController : Singleton<TTTryWallPaperController>
{
    // 试用过的壁纸
    Dictionary<int, int> tryWallPaper = new Dictionary<int, int>();

    // 获取试用壁纸(只能试用未解锁的壁纸)
    public int GetTryWallPaper()
    {
        int topicCount = Singleton<TTTopicController>.Instance.GetCurrentTopicCount();
        List<int> lockedTopicIndex = new List<int>();
        // Topic 1 is never a candidate, because the scan starts at 2 and includes topicCount
        // itself. With 5 topics where 3 and 5 are locked, the candidates are [3, 5].
        for (int i = 2; i <= topicCount; i++)
        {
            if (!Singleton<TTTopicController>.Instance.IsUnlocked(i))
            {
                lockedTopicIndex.Add(i);
            }
        }

        // Falls back to topic 1 when every topic from 2 upward is already unlocked.
        int wallPaperIndex = 1;
        if (lockedTopicIndex.Count != 0)
        {
            // Next(n) returns 0 to n-1, so each locked topic is equally likely; with [3, 5],
            // Next(2) gives 0 or 1 and picks 3 or 5.
            int idx = new System.Random().Next(lockedTopicIndex.Count);
            wallPaperIndex = lockedTopicIndex[idx];
        }
        return wallPaperIndex;
    }

    // 可以试用壁纸
    public void TryWallPaper(int currentLevel,int index)//index 壁纸序号
    {
        // Locks the topic tried earlier on this level again, so a level keeps at most one unlocked
        // trial topic.
        if (tryWallPaper.ContainsKey(currentLevel))
        {
            int previousIndex = tryWallPaper[currentLevel];
            Singleton<TTTopicController>.Instance.LockTopic(previousIndex);
        }

        tryWallPaper[currentLevel] = index;
        Singleton<TTTopicController>.Instance.UnlockNewTopic(index, true);
        Singleton<TTTopicController>.Instance.SetSelectedTopic(index);
        // Saves only after the unlock and the selection have both been applied.
        Singleton<TTUserDataController>.Instance.SaveData();
    }

    // 移除所有的试用壁纸，并将所有解锁的壁纸后置为选中壁纸
    public void RemoveAllTryWallPaper()
    {
        if (tryWallPaper.Count == 0)
        {
            return;
        }
        // Each pass locks the topic of one entry and removes one entry, until no trial remains.
        while (tryWallPaper.Count > 0)
        {
            Singleton<TTTopicController>.Instance.LockTopic(tryWallPaper.Values.First());
            tryWallPaper.Remove(tryWallPaper.Keys.First());
        }
        //获取当前壁纸
        Singleton<TTTopicController>.Instance.SetSelectedTopic(Singleton<TTTopicController>.Instance.GetCurrentTopicIndex());
        //设置当前Bg
        MonoSingleton<PrivaTix.PrivaTixManager>.Instance.GameChangeBg();
    }

    /// <summary>
    /// 解锁关卡结算恢复锁定壁纸
    /// </summary>
    /// <param name="curLevel"></param>
    public void RemoveLastLevelTryWallPaper(int curLevel)
    {
        if (tryWallPaper.Count == 0)
        {
            return;
        }
        // A matching key leaves the dictionary untouched; otherwise one entry is locked and
        // removed per call.
        if (curLevel != tryWallPaper.Keys.First())
        {
            Singleton<TTTopicController>.Instance.LockTopic(tryWallPaper.Values.First());
            tryWallPaper.Remove(tryWallPaper.Keys.First());
        }
    }
}
