/*
 * Tells tablets from phones by the shape of the screen: on a tablet the short side is at least
 * 0.7 of the long side (4:3 gives 0.75), on a phone it is less (1080×1920 gives 0.5625).
 */
using UnityEngine;

namespace Core.Timoji.Scripts.Util.Device
{
    public static class DeviceUtil
    {
        private const float TABLET_MIN_ASPECT = 0.7f;

        public static bool IsPadOrTablet()
        {
            float width = Screen.width;
            float height = Screen.height;
            float shortSide = width < height ? width : height;
            float longSide = width < height ? height : width;
            if (longSide <= 0)
                return false;

            return shortSide / longSide >= TABLET_MIN_ASPECT;
        }
    }
}
