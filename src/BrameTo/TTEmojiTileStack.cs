/*
 * Places the stack bar once on Awake, raising it by the bottom safe-area height when the device
 * has a vertical safe area.
 */
using BranoLio;
using PrivaTix;
using UnityEngine;
using UnityEngine.UI;

namespace BrameTo
{
    public class TTEmojiTileStack : MonoBehaviour
    {
        [SerializeField] private Image mImgBG;
        
        void Awake()
        {
            SetUiLayout();
        }
        
        private void SetUiLayout()
        {
            if (!SafeAreaManager.VerticalSafeAreaIsPresent)
            {
                return;
            }

            var rect = GetComponent<RectTransform>();

            var pos = rect.localPosition;
            // For example, a 34-unit bottom inset lifts the bar from y = -600 to y = -566.
            pos.y += SafeAreaManager.BottomSafeAreaHeight;
            rect.localPosition = pos;
            rect.ForceUpdateRectTransforms();
        }
    }
}
