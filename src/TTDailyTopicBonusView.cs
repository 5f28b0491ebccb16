/*
 * Wires this popup's buttons on Start: close plays the click sound and closes the view, while go
 * does the same and then opens the daily bonus view. It then shows the preview image of the
 * selected topic.
 */
using PrivaTix;
using UnityEngine;
using UnityEngine.UI;

public class TTDailyTopicBonusView : MonoBehaviour
{
    [SerializeField] private Image mTopicImage;
    [SerializeField] private Button mCloseButton;
    [SerializeField] private Button mGoButton;

    void Start()
    {
        mCloseButton.onClick.AddListener(() =>
        {
            TTSoundController.PlayButtonClick();
            TTWindowController.CloseView(TTViewNameConst.TT_DAILY_TOPIC_BONUS_VIEW);
        });

        mGoButton.onClick.AddListener(() =>
        {
            TTSoundController.PlayButtonClick();
            TTWindowController.CloseView(TTViewNameConst.TT_DAILY_TOPIC_BONUS_VIEW);
            TTWindowController.ShowNormalView(TTViewNameConst.TT_DAILY_BONUS_VIEW);
        });

        // Resources.Load returns null for a missing path, which leaves the image with no sprite.
        int index = TTTopicController.Instance.GetSelectedTopic();
        mTopicImage.GetComponent<Image>().sprite =
            Resources.Load(TTTopicController.Instance.GetTopicPreviewPathByIndex(index), typeof(Sprite)) as Sprite;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
