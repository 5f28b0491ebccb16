/*
 * A view's closing animation. DoCloseTween shrinks this object's transform to nothing with DOTween
 * and then calls back, which is when TTWindowController takes the view down; a view without this
 * component closes at once.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace BranoLio
{
    public class UIDOTween : MonoBehaviour
    {
        /// <summary>
        /// Length of the scale-down in seconds.
        /// </summary>
        [SerializeField] private float mCloseDuration = 0.2f;

        public void DoCloseTween(Action onDone)
        {
            transform.DOScale(Vector3.zero, mCloseDuration)
                .OnComplete(() => onDone?.Invoke())
                .SetEase(Ease.InBack);
        }
    }
}
