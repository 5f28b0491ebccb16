/*
 * Slides this object down from above into place when it appears: Awake records its height and
 * lifts it by 1969.5 local units, then Start, at once or after Delay seconds via a coroutine,
 * eases it back over 0.3 seconds with a slight overshoot.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

namespace PrivaTix
{
    public class ViewEnterFromTopAni : MonoBehaviour
    {
        #region private function or variable
        [SerializeField]
        private float Delay;

        private float mFormerPosition;

        void Awake()
        {
            Transform parentTransform = gameObject.transform;
            mFormerPosition = parentTransform.localPosition.y;
            parentTransform.localPosition = new Vector3(parentTransform.localPosition.x, parentTransform.localPosition.y + 1969.5f, parentTransform.localPosition.z);
        }

        void Start()
        {
            // Zero or negative Delay starts the slide immediately.
            if (Delay <= 0)
            {
                transform.DOLocalMoveY(mFormerPosition, 0.3f).SetEase(Ease.OutBack);
            }
            else
            {
                StartCoroutine(WaitAndShowView());
            }
        }

        IEnumerator WaitAndShowView()
        {
            yield return new WaitForSeconds(Delay);

            transform.DOLocalMoveY(mFormerPosition, 0.3f).SetEase(Ease.OutBack);
        }
        #endregion
    }
}
