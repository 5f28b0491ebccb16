/*
 * Drives a pointing-finger sprite with DOTween, moving it in local space between targets and
 * playing press, drag and idle-drift motions. `originPos` is captured in `Start` so
 * `ToOriginPlace` can return there. `Shake` is the only method that assigns the shared `sequence`
 * field, which `MoveTo`, `GoToTile` and `OnDestroy` later pause or kill. The other motions build
 * their own one-off tweens or sequences.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class Finger : MonoBehaviour
{
    /// <summary>
    /// Local position at `Start`, the target of `ToOriginPlace`.
    /// </summary>
    private Vector3 originPos;
    /// <summary>
    /// Idle drift built by `Shake`; paused before moving to a new target.
    /// </summary>
    private Sequence sequence;
    // Start is called before the first frame update
    void Start()
    {
        originPos = transform.localPosition;
    }

    public void MoveTo(Vector3 pos)
    {
        // Stops the idle drift so it does not fight the new move tween.
        sequence.Pause();
        // Lands at `pos` offset by (10, -40), then plays the press animation.
        transform.DOLocalMove(pos + new Vector3(10, -40), 0.4f).OnComplete(delegate ()
        {
            DoPoint();
        });
    }

    public void DoPoint()
    {
        // A 0.1s shrink to 0.8 scale followed by a 0.1s restore gives a 0.2s press pulse.
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOScale(Vector3.one * 0.8f, 0.1f));
        seq.Append(transform.DOScale(Vector3.one, 0.1f));
        seq.OnComplete(delegate ()
        {
            // Offset from wherever the finger sits when the pulse ends, so repeated calls keep
            // drifting by (50, -50).
            transform.DOLocalMove(transform.localPosition + new Vector3(50, -50), 0.2f);
        });
    }

    public void ToOriginPlace()
    {
        transform.DOLocalMove(originPos, 0.8f).OnComplete(delegate ()
        {
            
        });
    }

    public void Shake(){
        sequence = DOTween.Sequence();
        Vector3 locaPos = transform.localPosition;
        // Each step targets `locaPos` plus an offset rather than the previous step, so the drift
        // ends at `locaPos` + (10, -40) after 6.2s in total.
        sequence.Append(transform.DOLocalMove(locaPos + new Vector3(30, 20), 2f));
        sequence.Append(transform.DOLocalMove(locaPos + new Vector3(-20, 20), 2f));
        sequence.Append(transform.DOLocalMove(locaPos + new Vector3(10, -40), 2.2f));
    }

    private void OnDestroy()
    {
        // Kills every tween bound to this transform, including the one-off move and scale tweens.
        transform.DOKill();
        sequence.Kill();
    }

    public void GoToTile(Vector3 pos)
    {
        sequence.Pause();
        // Uses a (0, -70) offset, the same one `DragTile` applies to each waypoint.
        transform.DOLocalMove(pos + new Vector3(0, -70), 0.4f);
    }

    public void DragTile(List<Vector3> posList)
    {
        Sequence seq = DOTween.Sequence();
        for (int i = 0; i < posList.Count; i++)
        {
            // Each waypoint takes 0.2s, so four positions take 0.8s in total.
            seq.Append(transform.DOLocalMove(posList[i]+ new Vector3(0,-70), 0.2f));
        }
        seq.OnComplete(delegate ()
        {
            transform.DOLocalMove(transform.localPosition + new Vector3(30, -30), 0.4f);
            seq.Kill();
        });
    }

    public void MoveHorizontal(float localX, float time)
    {
        transform.DOLocalMoveX(localX, time).OnStart(delegate ()
        {
            // Shrinks over a tenth of the move time, e.g. 0.1s when `time` is 1, and `OnComplete`
            // restores it over the same span.
            transform.DOScale(Vector3.one * 0.8f, time / 10f);
        }).OnComplete(delegate ()
        {
            transform.DOScale(Vector3.one, time / 10f);
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
