/*
 * Link-up puzzle cell that turns mouse input into line-drawing calls on the puzzle controller.
 * Pressing sets the cell as both start and end point, entering and leaving set or clear the end
 * point, dragging draws the free line, and releasing hides that line and builds the line list.
 * Every mouse handler returns early once the controller reports time is up.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class MatchObj : MonoBehaviour
{
    [SerializeField]
    private Image mMatchImg;
    
    [SerializeField]
    private Image mSelectedBgImg;
    // Use this for initialization
    // Use this for initialization
    void Start ()
    {
        SetSelectedBgActive(false);
    }

    public void SetSelectedBgActive(bool active)
    {
        mSelectedBgImg.gameObject.SetActive(active);
    }

    public void ShowTileCoinFly()
    {
        Singleton<TTEmojiPuzzleController>.Instance.ShowTileCoinFly(transform.position);
    }

    // Update is called once per frame
    void Update ()
    {
        
    }
    
    public void OnMouseDown()
    {
        if (Singleton<TTEmojiPuzzleController>.Instance.IsTimeUp())
        {
            return;
        }

        // Setting both points here means the end point is defined even before the pointer enters
        // another cell.
        Singleton<TTEmojiPuzzleController>.Instance.SetStartpoint(transform);
        Singleton<TTEmojiPuzzleController>.Instance.SetEndPoint(transform);
    }

    public void OnMouseEnter()
    {
        if (Singleton<TTEmojiPuzzleController>.Instance.IsTimeUp())
        {
            return;
        }

        Singleton<TTEmojiPuzzleController>.Instance.SetEndPoint(transform);
    }

    public void OnMouseExit()
    {
        if (Singleton<TTEmojiPuzzleController>.Instance.IsTimeUp())
        {
            return;
        }

        Singleton<TTEmojiPuzzleController>.Instance.SetEndPoint(null);
    }

    public void OnMouseUp()
    {
        if (Singleton<TTEmojiPuzzleController>.Instance.IsTimeUp())
        {
            return;
        }
        Singleton<TTEmojiPuzzleController>.Instance.HideFreeLine();
        Singleton<TTEmojiPuzzleController>.Instance.BuildLineList();
    }

    public void OnMouseDrag()
    {
        if (Singleton<TTEmojiPuzzleController>.Instance.IsTimeUp())
        {
            return;
        }

        Singleton<TTEmojiPuzzleController>.Instance.DragFreeLine();
    }
}
