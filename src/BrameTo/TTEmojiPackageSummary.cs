/*
 * Holds the emoji package list as a ScriptableObject asset and keeps each package's unlock flag in
 * step with the user's saved settings. Packages are looked up by id or by name.
 * ReloadEmojiPackage, reached through Init, copies the saved selection and the unlocked-name list
 * into the asset. The setters write the other way, updating the saved data and locking or
 * unlocking the package's related topic through TTTopicController. Names are the key stored in
 * user data, so ids are turned into names before they are recorded.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using PrivaTix;
namespace BrameTo
{
    [CreateAssetMenu()]
    public class TTEmojiPackageSummary : ScriptableObject
    {
        public List<EmojiPackageInfo> emojiPackages;
        /// <summary>
        /// Folder prefix; GetEmojiPackagePathById appends the package name to it.
        /// </summary>
        private string emojiPackagePath = "Images/EmojiPackageView/";
        /// <summary>
        /// Serialized on the asset, but overwritten from user data on each reload.
        /// </summary>
        [SerializeField] private string selectedEmojiPackage;
        private EmojiPackageInfo GetEmojiPackageInfoById(int id)
        {
            // List.Find returns null when no id matches, so the public getters that read a field
            // from the result throw on unknown ids.
            return emojiPackages.Find(info => info.emojiPackageId == id);
        }
        private EmojiPackageInfo GetEmojiPackageInfoByName(string name)
        {
            return emojiPackages.Find(info => info.emojiPackageName == name);
        }
        public void Init()
        {
            ReloadEmojiPackage();
        }
        #region 表情包设置
        /// <summary>
        /// 设置选中的表情包
        /// </summary>
        public void SetSelectedEmojiPackage(string name)
        {
            // Saves immediately, so the selection persists without any later save call.
            this.selectedEmojiPackage = name;
            TTUserDataController.Instance.UserSettingData.SelectedEmojiPackage = name;
            TTUserDataController.Instance.SaveData();
        }

        /// <summary>
        /// 获取选中的表情包
        /// </summary>
        public string GetSelectedEmojiPackage()
        {
            return selectedEmojiPackage;
        }

        /// <summary>
        /// 通过表情包Id获取表情包的名字
        /// </summary>
        public string GetEmojiPackageNameById(int id)
        {
            return GetEmojiPackageInfoById(id).emojiPackageName;
        }

        /// <summary>
        /// 通过表情包Id获取表情包的路径
        /// </summary>
        public string GetEmojiPackagePathById(int id)
        {
            var emojiPackageInfo = GetEmojiPackageInfoById(id);
            // For example, a package named Cats yields Images/EmojiPackageView/Cats.
            return new StringBuilder().Append(emojiPackagePath).Append(emojiPackageInfo.emojiPackageName).ToString();
        }

        /// <summary>
        /// 获取表情包关联的题库
        /// </summary>
        public int GetEmojiPackageRelatedTopicById(int id)
        {
            return GetEmojiPackageInfoById(id).emojiPackageRelatedTopic;
        }

        /// <summary>
        /// 获取表情包关联的题库
        /// </summary>
        public int GetEmojiPackageRelatedTopicByName(string name)
        {
            return GetEmojiPackageInfoByName(name).emojiPackageRelatedTopic;
        }

        /// <summary>
        /// 通过表情包Id检查表情包是否解锁
        /// </summary>
        public bool CheckIsEmojiPackageUnlockById(int id)
        {
            return GetEmojiPackageInfoById(id).isUnlock;
        }

        /// <summary>
        /// 通过表情包名字检查表情包是否解锁
        /// </summary>
        public bool CheckIsEmojiPackageUnlockByName(string name)
        {
            return GetEmojiPackageInfoByName(name).isUnlock;
        }

        /// <summary>
        /// 设置表情包是否已解锁
        /// </summary>
        public void SetUnlockEmojiPackageById(int id, bool isUnlock)
        {
            var emojiPackageInfo = GetEmojiPackageInfoById(id);
            // Unlocking by id always passes true for isSelected to the related topic.
            SetUnlockEmojiPackageByName(emojiPackageInfo.emojiPackageName, isUnlock, true);
        }

        /// <summary>
        /// 设置表情包是否已解锁
        /// </summary>
        public void SetUnlockEmojiPackageByName(string name, bool isUnlock,bool isSelected)
        {
            var emojiPackageInfo = GetEmojiPackageInfoByName(name);
            // This changes the flag on the shared asset instance, so all readers of this summary
            // see it at once.
            emojiPackageInfo.isUnlock = isUnlock;
            SetUnlockEmojiPackageRelatedTopic(emojiPackageInfo, isUnlock,isSelected);
            if (isUnlock)
            {
                // The Contains check keeps duplicate names out of the saved list.
                if (!TTUserDataController.Instance.UserSettingData.UnlockedEmojiPackage.Contains(name))
                    TTUserDataController.Instance.UserSettingData.UnlockedEmojiPackage.Add(name);
            }
            else
            {
                // SaveData is not called in this method for either branch.
                TTUserDataController.Instance.UserSettingData.UnlockedEmojiPackage.Remove(name);
            }
        }

        /// <summary>
        /// 设置表情包关联的题库是否已解锁
        /// </summary>
        private void SetUnlockEmojiPackageRelatedTopic(EmojiPackageInfo info, bool isUnlock, bool isSelected)
        {
            // Unlocking passes isSelected through to the topic controller; locking ignores it.
            if (isUnlock)
            {
                TTTopicController.Instance.UnlockNewTopic(info.emojiPackageRelatedTopic, isSelected);
            }
            else
            {
                TTTopicController.Instance.LockTopic(info.emojiPackageRelatedTopic);
            }
        }

        /// <summary>
        /// 重载表情包的配置信息
        /// </summary>
        public void ReloadEmojiPackage()
        {
            // Call this before reading selection or unlock state, because it replaces whatever
            // values were serialized in the asset.
            selectedEmojiPackage = TTUserDataController.Instance.UserSettingData.SelectedEmojiPackage;
            foreach (var emojiPackageInfo in emojiPackages)
            {
                // Membership is tested by name, so a package whose name changes no longer matches
                // its saved unlock.
                if (TTUserDataController.Instance.UserSettingData.UnlockedEmojiPackage.Contains(emojiPackageInfo.emojiPackageName))
                {
                    emojiPackageInfo.isUnlock = true;
                }
                else
                {
                    emojiPackageInfo.isUnlock = false;
                }
            }
        }
        #endregion
    }

    [System.Serializable]
    public class EmojiPackageInfo
    {
        public int emojiPackageId;
        public bool isUnlock;
        public string emojiPackageName;
        public int emojiPackageRelatedTopic;
    }
}
