/*
 * Keeps the topic list asset in step with saved user settings, keyed by topic id. ReloadTopic,
 * reached through Init, copies the selected topic, the current topic index and the unlocked-id
 * list from user data into the asset. The setters update both the asset and user data and save
 * right away. Lookups by id return a topic's price, daily-bonus flag, related package name and
 * image paths.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using PrivaTix;

namespace BrameTo
{
    [CreateAssetMenu()]
    public class TTTopicSummary : ScriptableObject
    {
        public List<TopicInfo> topics;
        /// <summary>
        /// Prefixes to which a topic's numeric path index is appended; for example, topicPathIndex
        /// 3 gives Images/HomeView/home_bg_3.
        /// </summary>
        private string topicPath = "Images/HomeView/home_bg_";
        private string previewPath = "Images/TopicView/topic_";
        [SerializeField] private int selectedTopic;
        [SerializeField] private int currentTopicIndex;

        public void Init()
        {
            ReloadTopic();
        }

        private TopicInfo GetTopicInfoById(int id)
        {
            // Returns null when no topic has the id, so every getter below throws for unknown ids.
            return topics.Find(topic => topic.topicId == id);
        }

        /// <summary>
        /// 通过题库Id获取题库的路径
        /// </summary>
        public string GetTopicPathById(int id)
        {
            var topicInfo = GetTopicInfoById(id);
            return new StringBuilder().Append(topicPath).Append(topicInfo.topicPathIndex).ToString();
        }

        /// <summary>
        /// 通过题库Id获取题库预览路径
        /// </summary>
        public string GetTopicPreviewById(int id)
        {
            var topicInfo = GetTopicInfoById(id);
            return new StringBuilder().Append(previewPath).Append(topicInfo.topicPreviewPathIndex).ToString();
        }

        /// <summary>
        /// 通过题库Id获取题库关联的表情包
        /// </summary>
        public string GetTopicRelatedEmojiPackageById(int id)
        {
            return GetTopicInfoById(id).relatedEmojiPackage;
        }

        /// <summary>
        /// 通过题库Id获取题库价格
        /// </summary>
        public int GetTopicPriceById(int id)
        {
            return GetTopicInfoById(id).coinCost;
        }

        /// <summary>
        /// 通过题库Id检查题库是否解锁
        /// </summary>
        public bool CheckIsTopicUnlockById(int id)
        {
            return GetTopicInfoById(id).isUnlock;
        }
        public bool CheckIsDailyBonus(int id)
        {
            return GetTopicInfoById(id).isDailyBonus;
        }
        /// <summary>
        /// 通过题库Id设置题库是否已解锁
        /// </summary>
        public void SetUnlockTopicById(int id, bool isUnlock)
        {
            // The flag is set first, then the saved id list is updated; the Contains check keeps
            // duplicate ids out.
            GetTopicInfoById(id).isUnlock = isUnlock;
            if (isUnlock)
            {
                if (!TTUserDataController.Instance.UserSettingData.UnlockedTopic.Contains(id))
                    TTUserDataController.Instance.UserSettingData.UnlockedTopic.Add(id);
            }
            else
            {
                TTUserDataController.Instance.UserSettingData.UnlockedTopic.Remove(id);
            }
            // Saves on both unlock and lock.
            TTUserDataController.Instance.SaveData();
        }

        /// <summary>
        /// 获取已经解锁的题库数量(除去默认解锁的两个题库)
        /// </summary>
        public int GetUnlockTopicCount()
        {
            int count = 0;
            foreach(TopicInfo info in topics)
            {
                // Counts unlocked topics whose id runs from 2 up to the current topic count from
                // TTTopicController. For example, with a count of 5 and unlocked ids 0, 1, 3 and
                // 7, only id 3 qualifies, so the result is 1.
                if (info.topicId > 1 && info.topicId <= TTTopicController.Instance.GetCurrentTopicCount() && info.isUnlock)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// 设置选中的题库
        /// </summary>
        public void SetSelectedTopic(int index)
        {
            // selectedTopic and currentTopicIndex are separate values saved under separate
            // settings fields.
            this.selectedTopic = index;
            TTUserDataController.Instance.UserSettingData.SelectedTopic = index;
            TTUserDataController.Instance.SaveData();
        }

        /// <summary>
        /// 获取当前选中的题库
        /// </summary>
        public int GetSelectedTopic()
        {
            return selectedTopic;
        }

        /// <summary>
        /// 设置当前所选的题库的下标
        /// </summary>
        public void SetCurrentTopicIndex(int index)
        {
            this.currentTopicIndex = index;
            TTUserDataController.Instance.UserSettingData.TopicIndex = index;
            TTUserDataController.Instance.SaveData();
        }

        /// <summary>
        /// 获取当前所选的题库的下标
        /// </summary>
        public int GetCurrentTopicIndex()
        {
            return currentTopicIndex;
        }

        /// <summary>
        /// 重载题库的配置信息
        /// </summary>
        public void ReloadTopic()
        {
            // Call this before reading the selection, the index or unlock state, because it
            // overwrites the serialized values.
            selectedTopic = TTUserDataController.Instance.UserSettingData.SelectedTopic;
            currentTopicIndex = TTUserDataController.Instance.UserSettingData.TopicIndex;
            foreach (var topicInfo in topics)
            {
                if(TTUserDataController.Instance.UserSettingData.UnlockedTopic.Contains(topicInfo.topicId))
                {
                    topicInfo.isUnlock = true;
                }
                else
                {
                    topicInfo.isUnlock = false;
                }
            }
        }
    }

    [System.Serializable]
    public class TopicInfo
    {
        public int topicId;
        public string topicName;
        public int coinCost;
        /// <summary>
        /// Rebuilt from the saved id list on each reload.
        /// </summary>
        public bool isUnlock;
        public bool isDailyBonus;
        public int topicPathIndex;
        public int topicPreviewPathIndex;
        public string relatedEmojiPackage;
    }
}
