/*
 * Reports the device safe area and the full screen as pixel rectangles, and converts the strips
 * above and below the safe area into UI units. The conversion scales by the TTLoadingGame
 * RectTransform height divided by Screen.height. Each getter reads the screen again on every call,
 * so the values follow rotation and resolution changes.
 */
using UnityEngine;



namespace BranoLio
{
    /// <summary>
    /// 关于Safe Area：
    /// 1. 可以使用 `Screen.safeArea` 获取设备的安全区域。
    /// 2. 在竖直方向上，可能存在额外的安全区域（`VerticalSafeAreaIsPresent` 为 `true`），此时透明主屏（全屏）与安全区域都是靠上的。因此，请确让保业务UI处于全屏的顶部位置，横向撑满全屏宽度。
    /// 3. `iPhone X` 对应 `Orientation` 中的纵向正向和横向正向。
    ///     1. 纵向对应 `Top` 和 `Bottom` 的偏移。
    ///     2. 横向对应 `Left` 和 `Right` 的偏移。
    /// UICanvas 内安全区域的偏移
    /// 纵向正向 纵向反向 横向正向 横向反向
    /// top bottom           left right
    /// bottom top           right left
    /// left  right          bottom top
    /// right left           top    bottom
    /// </summary>
    public class SafeAreaManager : MonoBehaviour
    {
        /// <summary>
        /// 安全区域
        /// </summary>
        public static Rect SafeArea
        {
            get { return Screen.safeArea; }
        }

        /// <summary>
        /// 屏幕范围
        /// </summary>
        public static Rect ScreenRect
        {
            // Uses pixel coordinates with the origin at the bottom-left, the same as
            // Screen.safeArea, so the two rectangles can be compared directly.
            get { return new Rect(0f, 0f, Screen.width, Screen.height); }
        }

        #region Test for iPhone X, iOS 11.0.3 ***************

        /// <summary>
        /// iPhone X 安全区域（简单判断也可以 Vertical）
        /// </summary>
        private static Rect IPhoneXSafeArea
        {
            get { return new Rect(0, 102, 1125, 2202); }
        }

        /// <summary>
        /// iPhone X 屏幕范围
        /// </summary>
        private static Rect IPhoneXScreenRect
        {
            get { return new Rect(0, 0, 1125, 2436); }
        }

        #endregion

        /// <summary>
        /// Vertical 安全区域是否存在
        /// </summary>
        public static bool VerticalSafeAreaIsPresent
        {
            // This is a fixed false; nothing here measures it.
            get { return false; }
        }

        /// <summary>
        /// 安全区域距离屏幕顶部的计算高度
        /// </summary>
        public static float TopSafeAreaHeight
        {
            get
            {
                // Converts screen pixels into canvas units, which needs the TTLoadingGame instance
                // to have a RectTransform. Without one, GetComponent gives null and reading
                // sizeDelta throws.
                float scaleY = MonoSingleton<PrivaTix.TTLoadingGame>.Instance.GetComponent<RectTransform>().sizeDelta.y / Screen.height;
                // Screen y grows upward, so the top gap is the screen top minus the safe-area top.
                // For example, with a canvas height of 1200, a screen of 2400 and a safe yMax of
                // 2300, scaleY is 0.5 and the result is 50.
                return (ScreenRect.yMax - SafeArea.yMax) * scaleY;
            }
        }

        /// <summary>
        /// 安全区域距离屏幕底部的计算高度
        /// </summary>
        public static float BottomSafeAreaHeight
        {
            get
            {
                float scaleY = MonoSingleton<PrivaTix.TTLoadingGame>.Instance.GetComponent<RectTransform>().sizeDelta.y / Screen.height;
                // ScreenRect.yMin is always 0, so this is the safe-area bottom in pixels, scaled
                // the same way as the top.
                return (SafeArea.yMin - ScreenRect.yMin) * scaleY;
            }
        }
    }
}
