/*
 * Approximates a RectTransform's world-space rectangle and tests two such rectangles for overlap.
 */
using System;
using UnityEngine;

namespace BranoLio
{
    public static class RectTransformExtensions
    {

        public static bool Overlaps(this RectTransform a, RectTransform b)
        {
            return WorldRect(a).Overlaps(WorldRect(b));
        }

        /// <summary>
        /// allowInverse lets Rect.Overlaps accept rectangles with negative width or height, such as
        /// those produced by a negative scale.
        /// </summary>
        public static bool Overlaps(this RectTransform a, RectTransform b, bool allowInverse)
        {
            return WorldRect(a).Overlaps(WorldRect(b), allowInverse);
        }

        public static Rect WorldRect(this RectTransform rectTransform)
        {
            // sizeDelta equals the real size only when the anchors meet at one point; with
            // stretched anchors the rectangle comes out smaller.
            Vector2 sizeDelta = rectTransform.sizeDelta;
            Vector3 lossyScale = rectTransform.lossyScale;
            var scaledSize = new Vector2(sizeDelta.x * lossyScale.x, sizeDelta.y * lossyScale.y);
            var scaledRectPosition = rectTransform.position;
            var pivot = rectTransform.pivot;
            return new Rect(
                scaledRectPosition.x - scaledSize.x * pivot.x,
                scaledRectPosition.y - scaledSize.y * pivot.y,
                scaledSize.x,
                scaledSize.y);
        }
        
    }
}
