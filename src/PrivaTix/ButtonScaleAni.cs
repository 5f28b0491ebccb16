/*
 * Shrinks this object to 0.9 scale while pointed down and springs it back to unit scale on
 * release, each over 0.3 seconds, using pointer handlers registered in Start.
 */
using UnityEngine;
using DG.Tweening;
using SuperScrollView;

namespace PrivaTix
{
    public class ButtonScaleAni : MonoBehaviour
    {
        #region private function or variable
        private Tweener mDownTweener;
        private Tweener mUpTweener;

        private const float ENTER_BUTTON_SCALE = 0.9f;

        void Start()
        {
            ClickEventListener listener = ClickEventListener.Get(gameObject);
            listener.SetPointerDownHandler(OnDownScale);
            listener.SetPointerUpHandler(OnUpScale);
        }

        void OnDestroy()
        {
            if (mDownTweener != null)
                mDownTweener.Kill();

            if (mUpTweener != null)
                mUpTweener.Kill();
        }

        void OnDownScale(GameObject obj)
        {
            // Targets absolute scales, so the object's own starting scale is ignored and release
            // always ends at one.
            mDownTweener = gameObject.transform.DOScale(Vector3.one * ENTER_BUTTON_SCALE, 0.3f);
        }

        void OnUpScale(GameObject obj)
        {
            mUpTweener = gameObject.transform.DOScale(Vector3.one, 0.3f);
        }
        #endregion
    }
}
