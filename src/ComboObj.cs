/*
 * Shows a combo badge: after InitCombo sets the count, Start loads the sprite combo_<count> from
 * Resources and fades it out over 1.8 s. Over 2 s it also rises 500 local units on an accelerating
 * curve, and then the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ComboObj : MonoBehaviour
{
    [SerializeField]
    private Image mComboImage;

    private int comboCount;



    void Start()
    {
        SetComboImage();
        ShowAni();
    }

    public void InitCombo(int count)
    {
        comboCount = count;
    }

    void SetComboImage()
    {
        mComboImage.sprite = Resources.Load("Images/ZumaView/combo_" + comboCount, typeof(Sprite)) as Sprite;
    }

    public void ShowAni()
    {
        mComboImage.DOFade(0f, 1.8f);
        transform.DOLocalMoveY(transform.localPosition.y + 500, 2f).SetEase(Ease.InCirc).OnComplete(() =>
        {
            Destroy(gameObject.transform.gameObject);
        });
    }
    void Update()
    {
    }
}
