/*
 * Side panel that lists the topics. It slides in from the right, fills a recycling list with one
 * item per topic, reports an event and closes when its mask is clicked.
 */
using DG.Tweening;
using BrameTo;
using SuperScrollView;
using PrivaTix;
using UnityEngine;
using UnityEngine.UI;

namespace PrivaTix
{
    public class TTTopicView : MonoBehaviour
    {
        [SerializeField] private Image mBgImage;
        [SerializeField] private LoopListView2 mLoopListView;
        [SerializeField] private Image mTopicMaskImage;

        private float mFormerPosX;
    
        /// <summary>
        /// Awake runs before Start, so the authored X is saved first. The panel is then pushed 340
        /// units right, for example from 0 to 340, and Start tweens it back over 0.4 seconds.
        /// </summary>
        private void Awake()
        {
            mFormerPosX = mBgImage.transform.localPosition.x;
            mBgImage.transform.localPosition = new Vector3(mBgImage.transform.localPosition.x + 340, mBgImage.transform.localPosition.y, 0);
        }
    
        // Start is called before the first frame update
        void Start()
        {
            ClickEventListener.Get(mTopicMaskImage.gameObject).SetClickEventHandler(CloseView);
        
            mBgImage.transform.DOLocalMoveX(mFormerPosX, 0.4f);
        
            mLoopListView.InitListView(Singleton<TTTopicController>.Instance.GetCurrentTopicCount(), LoopListItem);

            MonoSingleton<Server>.Instance.ReportEvent("wallpapers");
        }

        private void CloseView(GameObject obj)
        {
            TTWindowController.CloseView(TTViewNameConst.TT_TOPIC_VIEW);
        }

        /// <summary>
        /// The list calls this for each row it shows. It builds an item from the "Topic" prefab and
        /// passes the row index to TopicViewItem.
        /// </summary>
        private LoopListViewItem2 LoopListItem(LoopListView2 listView, int index)
        {
            LoopListViewItem2 item = listView.NewListViewItem("Topic");
            var itemScript = item.GetComponent<TopicViewItem>();
            itemScript.Init(index);
            return item;
        }
    }
}
