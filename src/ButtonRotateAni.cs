/*
 * Endlessly wobbles the attached object: after a one-second start delay it tilts 10 degrees about
 * Z in 0.5 s, springs back with an elastic ease in 1 s, waits 1 s, then repeats.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 按钮旋转动画
/// </summary>
public class ButtonRotateAni : MonoBehaviour
{
    private Sequence _sequence;
    private void Start()
    {
        float angle = 10f;
        Vector3 dir = new Vector3(0, 0, angle);
        _sequence = DOTween.Sequence();
        var t1 = transform.gameObject.transform.DORotate(dir,.5f);
        var t2 = transform.gameObject.transform.DORotate(new Vector3(0,0,0), 1f).SetEase(Ease.OutElastic);
        _sequence.SetDelay(1f);
        _sequence.Append(t1);
        _sequence.Append(t2);
        _sequence.AppendInterval(1f);
        _sequence.SetLoops(-1);
    }

    private void OnDestroy()
    {
        // Kill(false) stops the endless loop without snapping it to its end state.
        _sequence.Kill(false);
    }
}
