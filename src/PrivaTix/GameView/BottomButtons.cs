/*
 * Moves this UI element up by the bottom safe-area height, once, in Awake. It does this only when
 * a vertical safe area is present; otherwise the layout stays as authored.
 */
using UnityEngine;

namespace PrivaTix.GameView
{
    public class BottomButtons : MonoBehaviour
    {
        void Awake()
        {
            SetUiLayout();
        }

        private void SetUiLayout()
        {
            if (!BranoLio.SafeAreaManager.VerticalSafeAreaIsPresent)
            {
                return;
            }

            var rectTransform = GetComponent<RectTransform>();
            var newPos = rectTransform.localPosition;
            // Adding to y raises the element in local space, above the bottom inset.
            newPos.y += BranoLio.SafeAreaManager.BottomSafeAreaHeight;
            rectTransform.localPosition = newPos;

            rectTransform.ForceUpdateRectTransforms();
        }
    }

}
