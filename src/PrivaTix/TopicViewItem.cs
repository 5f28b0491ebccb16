/*
 * One wallpaper (topic) in TTTopicView's list. Init(index) binds the item to topic index + 1 and
 * shows its preview, its coin cost while it is locked (or the daily-bonus mark for a topic that the
 * daily bonus gives), and a mark while it is the selected topic; Update keeps the lock and the mark
 * current as topics are selected and unlocked. A click selects the topic. An unlocked one becomes
 * the current wallpaper at once; a locked one opens the daily topic bonus view or the unlock view,
 * which both show the selected topic.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PrivaTix
{
    public class TopicViewItem : MonoBehaviour
    {
        [SerializeField] private Button mTopicButton;
        [SerializeField] private Image mTopicImage;
        [SerializeField] private Image mLockedImage;
        [SerializeField] private TextMeshProUGUI mCostText;
        [SerializeField] private Image mDailyBonusImage;
        [SerializeField] private Image mSelectedImage;

        /// <summary>
        /// The topic id, index + 1; 0 until Init.
        /// </summary>
        private int mTopicId;

        private void Awake()
        {
            mTopicButton.onClick.AddListener(OnTopicClick);
        }

        public void Init(int index)
        {
            mTopicId = index + 1;

            var topicController = Singleton<TTTopicController>.Instance;
            mTopicImage.sprite = Resources.Load(topicController.GetTopicPreviewPathByIndex(mTopicId), typeof(Sprite)) as Sprite;
            mCostText.text = topicController.GetTopicCostCoinByIndex(mTopicId).ToString();

            Refresh();
        }

        private void Update()
        {
            if (mTopicId > 0)
            {
                Refresh();
            }
        }

        private void Refresh()
        {
            var topicController = Singleton<TTTopicController>.Instance;
            bool isUnlocked = topicController.IsUnlocked(mTopicId);
            bool isDailyBonus = topicController.IsDailyBonus(mTopicId);

            mLockedImage.gameObject.SetActive(!isUnlocked);
            mCostText.gameObject.SetActive(!isUnlocked && !isDailyBonus);
            mDailyBonusImage.gameObject.SetActive(!isUnlocked && isDailyBonus);
            mSelectedImage.gameObject.SetActive(topicController.GetSelectedTopic() == mTopicId);
        }

        private void OnTopicClick()
        {
            if (mTopicId <= 0)
                return;

            TTSoundController.PlayButtonClick();

            var topicController = Singleton<TTTopicController>.Instance;
            topicController.SetSelectedTopic(mTopicId);

            if (topicController.IsUnlocked(mTopicId))
            {
                topicController.SetCurrentTopicIndex(mTopicId);
                MonoSingleton<PrivaTixManager>.Instance.GameChangeBg();
            }
            else if (topicController.IsDailyBonus(mTopicId))
            {
                TTWindowController.ShowPopupView(TTViewNameConst.TT_DAILY_TOPIC_BONUS_VIEW);
            }
            else
            {
                TTWindowController.ShowPopupView(TTViewNameConst.TT_UNLOCK_TOPIC_VIEW);
            }
        }
    }
}
