/*
 * Makes this object pulse forever, growing its scale by 0.1 per axis over 1.5 seconds and back.
 */
using UnityEngine;
using DG.Tweening;

namespace PrivaTix
{
    public class ButtonBreatheAni : MonoBehaviour
    {
        #region private function or variable
        private Tweener _tweener;

        void Start()
        {
            Vector3 newScale = gameObject.transform.localScale + new Vector3(0.1f,0.1f,0.1f);
            _tweener = gameObject.transform.DOScale(newScale, 1.5f);
            // A count of -1 repeats endlessly; Yoyo reverses each loop.
            _tweener.SetLoops(-1, LoopType.Yoyo);
            _tweener.Play();
        }

        void OnDestroy()
        {
            _tweener.Kill();
        }
        #endregion
    }
}
