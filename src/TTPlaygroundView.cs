/*
 * Playground screen: a recycling list of three mini-game entries and a close button. On close, it
 * resets the playground controller's actions before removing the view. Opening the screen reports
 * a "playground" analytics event.
 */
using DG.Tweening;
using BrameTo;
using SuperScrollView;
using TMPro;
using PrivaTix;
using UnityEngine;
using UnityEngine.UI;

public class TTPlaygroundView : MonoBehaviour
{
    [SerializeField]
    private Button mCloseButton;
    public LoopListView2 mLoopListView;

    private void Start()
    {
        InitButtons();
        InitListView();
        Server.Instance.ReportEvent("playground");
    }

    /// <summary>
    /// 初始化按钮
    /// </summary>
    private void InitButtons()
    {
        mCloseButton.onClick.AddListener(delegate ()
        {
            TTSoundController.PlayButtonClick();
            TTPlaygroundController.Instance.ResetActions();
            TTWindowController.CloseView(TTViewNameConst.TT_PLAYGROUND_VIEW);
        });
    }

    private void InitListView()
    {
        // The list is fixed at three items, built on demand by `OnGetItemByIndex`.
        mLoopListView.InitListView(3, OnGetItemByIndex);
    }

    LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        // Every row comes from the "TinyGame" prefab, and the index tells the entry which mini
        // game to present.
        LoopListViewItem2 item = listView.NewListViewItem("TinyGame");
        item.GetComponent<TinyGame>().Init(index);
        return item;
    }

    private void Update()
    {
        
    }

    private void OnDestroy()
    {
        
    }
}
