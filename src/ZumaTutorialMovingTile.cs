/*
 * Moves one tutorial tile along a path of local positions with a DOTween sequence. TileMove builds
 * the sequence paused and sets a start delay, which Update counts down through Wait before
 * BeginMove plays it. MoveBack reverses the sequence and adds to backTime, which UpdateMove counts
 * down each frame before playing forward again. At the end of the path the tile shrinks and
 * destroys itself, and the controller is told it entered the hole.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using PrivaTix;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class ZumaTutorialMovingTile : MonoBehaviour
{
    private Transform mTileSelectedBg;
    private Sequence seq;
    
    private bool isTileMove;
    private bool startCountTime;
    
    private float LeftTime;
    private float passedTime;
    private float backTime;
    
    private float tileMoveSpeed = 100f;
    
    private List<Vector3> positionList;
    private Vector3 tileStartPos;

    private float tileShowUpTime = 1.5f;
    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// Must run before SetSelectedBgActive, which uses the cached SelectedBg child. It also resets
    /// the timers and flags.
    /// </summary>
    public void InitParams()
    {
        mTileSelectedBg = transform.Find("SelectedBg");
        
        startCountTime = false;
        isTileMove = false;
        
        passedTime = 0;
        backTime = 0;
        
        positionList = new List<Vector3>();

        SetSelectedBgActive(false);
    }
    
    public void SetSelectedBgActive(bool active)
    {
        mTileSelectedBg.gameObject.SetActive(active);
    }

    public bool IsTileMove()
    {
        return isTileMove;
    }

    /// <summary>
    /// Each segment runs at tileMoveSpeed, so its duration is distance / 100; a move from (0,0,0)
    /// to (300,400,0) takes 5 seconds. With fewer than two points, no move is added.
    /// </summary>
    public void TileMove(int index, List<Vector3> position, Vector3 startPos)
    {
        tileStartPos = startPos;
        positionList = position;

        var list = position;
        var seqTemp = DOTween.Sequence();
        for (var i = 1; i < list.Count; i++)
        {
            var currentPos = list[i - 1];
            // The first segment starts at startPos instead of list[0].
            if (i == 1) currentPos = startPos;

            var targetPos = list[i];
            var timer = (currentPos - targetPos).magnitude / tileMoveSpeed;
            var move = transform.DOLocalMove(targetPos, timer).SetEase(Ease.Linear);
            
            // Points are compared by value, so any segment that ends at a point equal to the last
            // one gets the disappear callback.
            if (targetPos == list.Last())
            {
                move.OnComplete((() =>
                {
                    TileDisppear();
                }));
            }
            seqTemp.Append(move);
        }
        
        seqTemp.OnComplete(() =>
        {
            TTZumaController.Instance.TileEnterTheHole(transform);
        });

        seq = seqTemp;
        // The sequence waits paused, and a tile with index 2 starts after 2 × 1.5 = 3 seconds.
        seq.Pause();

        WaitAndGo(tileShowUpTime * index);
    }

    private void WaitAndGo(float time)
    {
        startCountTime = true;
        LeftTime = time;
    }

    private void BeginMove()
    {
        transform.localPosition = tileStartPos;
        
        isTileMove = true;
        seq.PlayForward();
    }

    /// <summary>
    /// Time is counted only until the tile starts moving. After that, startCountTime stays true but
    /// this method does nothing.
    /// </summary>
    private void Wait()
    {
        if (!isTileMove)
        {
            passedTime += Time.deltaTime;
        }

        if (passedTime >= LeftTime && !isTileMove)
        {
            BeginMove();
        }
    }

    public void MoveBack(int times = 1)
    {
        
        // Ignored until the tile has started. Each call reverses the sequence and adds
        // GetTileShowUpTime() × times / 2 to backTime.
        if (seq != null && IsTileMove())
        {
            seq.PlayBackwards();
            backTime += TTZumaController.Instance.GetTileShowUpTime() * times/2;
        }
    }

    public float GetBackTime()
    {
        return backTime;
    }

    IEnumerator WaitAndMoveForward(float sec)
    {
        yield return new WaitForSeconds(sec);
        seq.timeScale = 1;
        seq.PlayForward();
    }

    private void UpdateMove()
    {
        // When backTime falls below 0.001, it is reset to 0 and the sequence plays forward again,
        // which ends the reverse.
        if (backTime > 0.001)
        {
            backTime -= Time.deltaTime;
            if (backTime < 0.001)
            {
                backTime = 0;
                seq.PlayForward();
            }
        }
    }

    public void TileDisppear()
    {
        // Shrinks the tile to zero over 0.3 seconds, then destroys the object 0.2 seconds later.
        transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(
            (() => { StartCoroutine(WaitAndDestroy(0.2f)); }));
    }

    IEnumerator WaitAndDestroy(float sec)
    {
        yield return new WaitForSeconds(sec);
        Destroy(gameObject);
    }

    public void PauseMove()
    {
        seq.Pause();
    }

    public void ContinueMove()
    {
        seq.PlayForward();
    }
    
    private void OnDestroy()
    {
        seq.Kill();
        transform.DOKill();
    }
    
    // Update is called once per frame
    void Update()
    {
        if (startCountTime)
        {
            Wait();
        }
        
        UpdateMove();
    }
}
