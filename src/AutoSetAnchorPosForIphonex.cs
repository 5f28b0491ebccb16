/*
 * Insets this object's RectTransform once in Awake, and only when the screen is exactly 1125×2436
 * or 2436×1125, scaling the pixel insets to the assigned canvas's CanvasScaler reference height;
 * mCanvas must carry a CanvasScaler.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoSetAnchorPosForIphonex : MonoBehaviour
{
    public Canvas mCanvas;

    void Awake()
    {
        // 對應iPhonex的解析度
        if (Screen.width == 1125 && Screen.height == 2436)
        {
            float t_height = mCanvas.GetComponent<CanvasScaler>().referenceResolution.y;
            // Example: a reference height of 1920 gives 132 / 2436 × 1920 ≈ 104.04 units off both
            // top and bottom.
            float t_offset = (132f / 2436f) * t_height;

            //正方向旋轉時的寬高
            RectTransform rt = GetComponent<RectTransform>();
            rt.offsetMin = new Vector2(0f, t_offset);
            rt.offsetMax = new Vector2(0f, -t_offset);
        }
        // 對應logical X 手機大小的版型
        else if (Screen.height == 1125 && Screen.width == 2436)
        {
            float t_height = mCanvas.GetComponent<CanvasScaler>().referenceResolution.y;
            float t_verticle_offset = 0.056f * t_height;
            float t_horizental_offset = (t_height / 1125f) * 132f;

            RectTransform rt = GetComponent<RectTransform>();
            rt.offsetMin = new Vector2(t_horizental_offset, t_verticle_offset);
            rt.offsetMax = new Vector2(-t_horizental_offset, 0f);
        }
    }
}
