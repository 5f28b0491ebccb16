/*
 * Builds in code what the game's scene held, and so starts the game: the main camera, the
 * DoOnMainThread queue, TTLoadingGame with its loading background, and PrivaTixManager with its
 * game canvas, the tile stack, the game status and the in-game buttons. Each object a serialized
 * field of PrivaTixManager points at is named after that field. TTLoadingGame is added first, so its
 * Start runs before PrivaTixManager's, as the scene ordered them.
 */
using BrameTo;
using BranoLio;
using PrivaTix.GameView;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PrivaTix
{
    public static class TTGameScene
    {
        public static void Load()
        {
            var camera = new GameObject("Main Camera", typeof(Camera));
            camera.transform.position = new Vector3(0, 0, -10);

            new GameObject("DoOnMainThread", typeof(DoOnMainThread));
            new GameObject("TTLoadingGame", typeof(RectTransform), typeof(TTLoadingGame));

            var manager = new GameObject("PrivaTixManager");
            var gameCanvas = UIObject("mObjGameCanvas", manager.transform, typeof(Canvas), typeof(CanvasScaler));
            var canvas = gameCanvas.GetComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = camera.GetComponent<Camera>();

            UIObject("mGameBgImage", gameCanvas.transform, typeof(Image));
            UIObject("mGameLevelName", gameCanvas.transform, typeof(TextMeshProUGUI));
            UIObject("mLayerInfo", gameCanvas.transform, typeof(TextMeshProUGUI));
            UIObject("mGameStatus", gameCanvas.transform, typeof(Image), typeof(GameStatus));
            UIObject("mTilesGameCanvas", gameCanvas.transform);
            UIObject("mPauseButton", gameCanvas.transform, typeof(Button), typeof(PauseButton));

            // The stack bar: 7 slots of 126 with a margin of 37 on each side, near the bottom.
            var stack = UIObject("mObjTileStack", gameCanvas.transform, typeof(TTEmojiTileStack));
            stack.transform.localPosition = new Vector3(0, -600, 0);
            stack.GetComponent<RectTransform>().sizeDelta = new Vector2(7 * 126 + 2 * 37, 160);
            var stackBg = UIObject("TileStackBg", stack.transform, typeof(Image));
            UIObject("UnlockNewPlaceButton", stackBg.transform, typeof(Button), typeof(UnlockStackSpaceButton));

            var bottomButtons = UIObject("BottomButtons", UIObject("Canvas(20)", UIObject("Bg", gameCanvas.transform).transform).transform);
            UIObject("HintButton", bottomButtons.transform, typeof(Button), typeof(HintButton));
            UIObject("RecallButton", bottomButtons.transform, typeof(Button), typeof(RecallButton));
            UIObject("RefreshButton", bottomButtons.transform, typeof(Button), typeof(RefreshButton));
            var piggyBank = UIObject("PiggyBankButton", bottomButtons.transform);
            UIObject("CoinCountText", piggyBank.transform, typeof(TextMeshProUGUI));
            UIObject("CoinIcon", piggyBank.transform, typeof(Image));
            UIObject("RedDotIcon", piggyBank.transform, typeof(Image));
            piggyBank.AddComponent<Button>();
            piggyBank.AddComponent<PiggyBankButton>();

            manager.AddComponent<PrivaTixManager>();
        }

        private static GameObject UIObject(string name, Transform parent, params System.Type[] components)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            foreach (var type in components)
            {
                if (type == typeof(Button))
                {
                    go.AddComponent<Image>();
                }
                go.AddComponent(type);
            }
            return go;
        }
    }
}
