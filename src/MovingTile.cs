/*
 * Moves one tile along a list of world positions with a DOTween sequence. InitParams resets state,
 * and TileMove builds a paused sequence of linear segments and arms a delay. Update counts
 * unpaused game time until the delay passes, then playback starts from the first point. MoveBack
 * plays in reverse for a computed span before UpdateMove resumes forward play, and finishing the
 * path shrinks and destroys the tile and reports it to TTZumaController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.Linq;

public class MovingTile : MonoBehaviour
{
    private float tileMoveSpeed = 0.8f;
    private Transform mTileSelectedBg;
    private Sequence seq;
    private bool isTileMove = false;

    private bool startCountTime = false;
    private float LeftTime;
    private float passedTime;
    /// <summary>
    /// Seconds of reverse play still owed; while above 0.001 UpdateMove counts it down, then
    /// resumes forward play.
    /// </summary>
    private float backTime;
    private List<Vector3> positionList;
    private float showUpTimeGap = 0f;
    private bool needWarning = false;

    void Start()
    {
        
    }

    public void InitParams()
    {
        mTileSelectedBg = transform.Find("SelectedBg");
        startCountTime = false;
        isTileMove = false;
        passedTime = 0f;
        backTime = 0f;
        showUpTimeGap = 0f;
        needWarning = false;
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

    public float GetTimeGap()
    {
        return showUpTimeGap;
    }

    public void TileMove(int index, float showUpTime, List<Vector3> position, float TimeGap)
    {
        showUpTimeGap = TimeGap;
        positionList = position;

        Sequence t_seq = DOTween.Sequence();

        float t_speed =tileMoveSpeed;
        for (int k = 1; k < position.Count; k++)
        {
            Vector3 CurPos = position[k - 1];
            Vector3 NextPos = position[k];
            // Duration is length ÷ 0.8: a 2-unit step from (0,0,0) to (0,2,0) takes 2.5 s at time
            // scale 1.
            float t_time = ((CurPos - NextPos).magnitude) / t_speed;

            var move = transform.DOMove(NextPos, t_time).SetEase(Ease.Linear);

            // Completing the next-to-last segment raises the warning flag that Update handles; a
            // two-point path has one segment and never raises it.
            if (k == position.Count - 2)
            {
                move.OnComplete(() =>
                {
                    needWarning = true;
                });
            }

            // The last segment's completion starts TileDisppear, while the whole sequence's
            // completion reports the tile entering the hole.
            if (NextPos == position.Last())
            {
                move.OnComplete(() =>
                {
                    TileDisppear();
                });
            }
            t_seq.Append(move);
        }

        t_seq.OnComplete(() =>
        {
            Singleton<TTZumaController>.Instance.TileEnterTheHole(transform);
        });

        seq = t_seq;
        seq.Pause();

        WaitAndGo(showUpTime);
    }

    void WaitAndGo(float time)
    {
        startCountTime = true;
        LeftTime = time;
    }

    void BeginMove()
    {
        transform.position = positionList[0];
        isTileMove = true;
        Singleton<TTZumaController>.Instance.RefreshTilesMoveTimeScale();
        seq.PlayForward();
    }

    void Wait()
    {
        // Time accrues only while the game is unpaused, so pausing also delays the tile's
        // appearance; isTileMove then blocks repeat starts.
        if (!Singleton<TTZumaController>.Instance.IsGamePause() && !isTileMove)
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
        if (seq != null && IsTileMove())
        {
            seq.PlayBackwards();
            // Example: a first time gap of 1, times 2 and time scale 1 add (1 × 2) / 2 / 1 = 1 s;
            // at time scale 2 it is 0.5 s; repeated calls accumulate.
            backTime += (Singleton<TTZumaController>.Instance.GetFirstTimeGap()*times) / 2 / seq.timeScale;
        }
    }

    public float GetBackTime()
    {
        return backTime;
    }

    void UpdateMove()
    {
        if (backTime > 0.001)
        {
            backTime -= Time.deltaTime;

            if (backTime < 0.001)
            {
                backTime = 0f;
                seq.PlayForward();
            }
        }
    }

    public void TileDisppear()
    {
        Singleton<TTZumaController>.Instance.RemoveSelectedTile(transform);
        // Turning off the EventTrigger stops clicks during the 0.3 s shrink; the tile must have
        // one.
        transform.GetComponent<EventTrigger>().enabled = false;
        transform.DOScale(Vector3.zero, 0.3f ).SetEase(Ease.InCirc).OnComplete(() =>
        {
            StartCoroutine(WaitAndDestroy(0.2f));
        });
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

    public void OnMouseClick()
    {
        PrivaTix.TTSoundController.PlayTileClick(true);
        Singleton<TTZumaController>.Instance.AddSelectedTile(this.transform);
    }

    public void ShowCoinAni()
    {
        Singleton<TTZumaController>.Instance.ShowCoinAni(transform.position);
    }

    public void IncreaseTimeScale()
    {
        float t_gap_1 = 0.005f;
        float t_gap_2 = 0.055f;
        float add_gap = 0f;
        // Below 1.5 each call adds 0.005, from 1.5 up to 7 it adds 0.055, and at 7 or more it adds
        // nothing; e.g. 1.0 needs about 100 calls to reach 1.5.
        if (seq.timeScale < 1.5f)
        {
            add_gap = t_gap_1;
        }
        else if (seq.timeScale < 7f)
        {
            add_gap = t_gap_2;
        }
        seq.timeScale += add_gap;
    }


    void OnDestroy()
    {
        // Kill(false) stops the sequence without completing it, so an early destroy does not
        // report the tile entering the hole.
        seq.Kill(false);
        transform.DOKill();
    }

    void Update()
    {
        if (startCountTime)
        {
            Wait();
        }

        UpdateMove();

        // While a warning is still playing the flag stays set, so the warning is deferred to a
        // later frame rather than dropped.
        if (needWarning && !Singleton<TTZumaController>.Instance.isStillPlayingWarning())
        {
            Singleton<TTZumaController>.Instance.Warning();
            needWarning = false;
        }
    }
}
