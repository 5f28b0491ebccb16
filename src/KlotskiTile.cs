/*
 * Sliding-block tile that passes mouse drags and releases to the Klotski controller, which
 * positions the tile, and ignores that input once the controller reports time is up. Hovering
 * lifts the tile to the last sibling so it draws on top, and leaving restores the sibling index
 * captured by SetPriority. The tile also runs move, shrink-and-destroy and coin-fly animations,
 * and OnDestroy kills its tweens and sequence.
 */
using UnityEngine;
using DG.Tweening;
using BrameTo;
using TMPro;

public class KlotskiTile : MonoBehaviour
{
    private int mFormerPriority;
    Sequence seq;
	// Use this for initialization
	void Start ()
    {
        SetPriority();
        seq = DOTween.Sequence();
    }

    public void SetPriority()
    {
        // Call this again after siblings are reordered; otherwise OnMouseExit restores the index
        // captured earlier.
        mFormerPriority = transform.GetSiblingIndex();
    }

    // 移动页块
    public void TileMove(Vector3 pos)
    {
        transform.DOLocalMove(pos, 0.3f);
    }

    // 销毁
    public void DestroyTile(System.Action onComplete = null)
    {
        // The GameObject is destroyed only after the 0.5 s shrink completes, and then onComplete
        // runs if one was given.
        transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).OnComplete(() => 
        {
            Destroy(transform.gameObject);
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    public void ShowCoinFly(TextMeshProUGUI coinText, Transform coinTrans)
    {
        CoinAnimationController.CoinFlyAnim(coinText, coinTrans, transform.position, Singleton<TTKlotskiController>.Instance.GetcurLevelCoin() ,0, 1);
    }

    public void TileMove(Tween tween)
    {
        // Appended tweens queue behind earlier ones in the sequence created in Start.
        seq.Append(tween);
    }

    private void OnDestroy()
    {
        transform.DOKill();
        seq.Kill();
    }

    // Update is called once per frame
    void Update ()
    {
		
	}

    public void OnMouseEnter()
    {
        transform.SetAsLastSibling();
    }

    public void OnMouseExit()
    {
        transform.SetSiblingIndex(mFormerPriority);
    }

    public void OnMouseDrag()
    {
        if (Singleton<TTKlotskiController>.Instance.IsTimeUp())
        {
            return;
        }
        Vector3 mousePos = Singleton<TTKlotskiController>.Instance.GetMousePos();    
        Singleton<TTKlotskiController>.Instance.AdjustTilePosByMousePos(mousePos, transform);
    }

    public void OnMouseUp()
    {
        if (Singleton<TTKlotskiController>.Instance.IsTimeUp())
        {
            return;
        }

        Singleton<TTKlotskiController>.Instance.AdjustTilePosByTrans(transform);
    }
}
