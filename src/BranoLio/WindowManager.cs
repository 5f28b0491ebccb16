/*
 * Keeps one generated canvas per integer distance key and one instantiated prefab view per name,
 * creating canvases on first use and parenting each view under the canvas for its distance. The
 * PopUpWindowDistance key gets an overlay canvas sorted above the others. Other keys become
 * camera-space canvases at that plane distance when the main camera is orthographic. Opening a
 * pop-up turns off raycast blocking and interaction on every other canvas's CanvasGroup, and
 * destroying the last view on the pop-up canvas turns them back on. All state is static.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BranoLio {
    /// <summary>
    /// 窗口管理器
    /// 1. 不受view类型影响，可以再设计的ui中cs调用为ui子节点赋值，而不用到时候再针对于类去引用
    /// </summary>
    public class WindowManager : MonoBehaviour {
        /// <summary>
        /// -1 serves only as the key for the pop-up canvas and is never used as a plane distance.
        /// </summary>
        public const int PopUpWindowDistance = -1;
        public const int NormalWindowDistance = 10;
        public const int BackgroundWindowDistance = 100;
        /// <summary>
        /// Canvases are stored by distance key. An entry can hold a destroyed object, which
        /// GetWindow replaces.
        /// </summary>
        static Dictionary<int, GameObject> windows = new Dictionary<int, GameObject>();
        /// <summary>
        /// There is one live view per name, and showing a name again destroys the earlier instance.
        /// </summary>
        static Dictionary<string, GameObject> views = new Dictionary<string, GameObject>();
        /// <summary>
        /// This is read only when a canvas is created, so changing it later leaves existing
        /// canvases' CanvasScaler unchanged.
        /// </summary>
        static Vector2 _designResolution = new Vector2(414, 736);
        public static void SetDesignResolution(Vector2 resolution) {
            _designResolution = resolution;
        }
        public static Vector2 GetDesignResolution() {
            return _designResolution;
        }
        /// <summary>
        /// 清理
        /// </summary>
        public static void Clear() {
            // The loops walk copies because CloseView and the removals below change the
            // dictionaries, and a Dictionary throws if it is changed during foreach.
            Dictionary<string, GameObject> tempViews = new Dictionary<string, GameObject>(views);
            foreach (KeyValuePair<string, GameObject> item in tempViews) {
                CloseView(item.Key);
            }
            Dictionary<int, GameObject> tempWindows = new Dictionary<int, GameObject>(windows);
            foreach (KeyValuePair<int, GameObject> item in tempWindows) {
                Destroy(windows[item.Key]);
                windows.Remove(item.Key);
            }
        }
        /// <summary>
        /// 显示一个悬空窗口 在所有窗口的上面，并且该窗口下无法与其他窗口交互
        /// </summary>
        /// <param name="viewName">Window name.</param>
        public static GameObject ShowPopUpWindow(string viewName) {
            return ShowPopUpView(viewName);
        }

        /// <summary>
        /// 显示一个悬空窗口 在所有窗口的上面，并且该窗口下无法与其他窗口交互
        /// </summary>
        /// <returns>The pop up view.</returns>
        /// <param name="viewName">View name.</param>
        public static GameObject ShowPopUpView(string viewName) {
            // Other canvases stop taking input before the pop-up is instantiated. An earlier
            // instance of the same pop-up is closed first, so its closing does not turn input
            // back on under the new one.
            CloseView(viewName);
            userInteractionEnabled(false);
            return ShowView(viewName, PopUpWindowDistance);
        }

        public static GameObject ShowWindow(string viewName, int distance = NormalWindowDistance) {
            return ShowView(viewName, distance);
        }

        public static GameObject ShowView(string viewName, int distance = NormalWindowDistance) {
            GameObject view = null;
            if (views.TryGetValue(viewName, out view)) {
                CloseView(viewName);
            }
            GameObject window = GetWindow(distance);
            // Passing worldPositionStays as false keeps the prefab's local layout under the
            // canvas.
            view = Instantiate(GetPrefab(viewName), window.transform, false);
            views[viewName] = view;
            return view;
        }

        /// <summary>
        /// Closes all views.
        /// </summary>
        public static void CloseAllViews(int distance = NormalWindowDistance) {
            GameObject window;
            windows.TryGetValue(distance, out window);
            if (window != null) {
                foreach (Transform item in window.transform) {
                    CloseView(item.gameObject);
                }
            }
        }

        public static void CloseWindow(string name) {
            CloseView(name);
        }
        public static void CloseWindow(GameObject go) {
            CloseView(go);
        }

        public static void CloseView(string name) {
            if (name == null) {
                return;
            }
            GameObject view = null;
            if (views.TryGetValue(name, out view)) {
                views.Remove(name);
                DestroyView(view);
            }
        }

        public static void CloseView(GameObject go) {
            if (go == null) {
                return;
            }
            string viewName = null;
            // This reverse lookup by value is a linear scan. An object that is not registered as a
            // view is still destroyed below.
            foreach (KeyValuePair<string, GameObject> item in views) {
                if (item.Value == go) {
                    viewName = item.Key;
                    break;
                }
            }
            if (!String.IsNullOrEmpty(viewName)) {
                views.Remove(viewName);
            }
            DestroyView(go);
        }
        static void DestroyView(GameObject go) {
            // In play mode Destroy is deferred to the end of the frame. In edit mode Destroy is
            // not allowed, so DestroyImmediate is used there.
            if (Application.isPlaying) {
                UnityEngine.Object.Destroy(go);
            } else {
                UnityEngine.Object.DestroyImmediate(go);
            }
            GameObject window;
            if (windows.TryGetValue(PopUpWindowDistance, out window)) {
                // In play mode the destroyed view remains a child until the end of the frame, so a
                // count of 1 means it was the last one on the pop-up canvas; a view from another
                // canvas, or one already taken off, leaves the pop-up canvas empty.
                if (window != null && window.transform.childCount == (go != null && go.transform.parent == window.transform ? 1 : 0)) {
                    userInteractionEnabled(true);
                }
            }
        }
        static void userInteractionEnabled(bool enabled) {
            foreach (KeyValuePair<int, GameObject> item in windows) {
                if (item.Key != PopUpWindowDistance && item.Value != null) {
                    // Relies on every canvas having a CanvasGroup, which CreateCanvas adds. The
                    // pop-up canvas is skipped so it stays usable, and a destroyed canvas, which
                    // GetWindow rebuilds, has nothing to block.
                    item.Value.GetComponent<CanvasGroup>().blocksRaycasts = enabled;
                    item.Value.GetComponent<CanvasGroup>().interactable = enabled;
                }
            }
        }

        public static GameObject GetView(string viewName) {
            GameObject view = null;
            views.TryGetValue(viewName, out view);
            return view;
        }
        /// <summary>
        /// 获取窗口
        /// </summary>
        /// <param name="distance"></param>
        /// <returns></returns>
        public static GameObject GetWindow(int distance = NormalWindowDistance) {
            GameObject window;
            if (!windows.TryGetValue(distance, out window)) {
                window = CreateCanvas(distance);
                windows[distance] = window;
            }
            // A stored canvas that has been destroyed, for example by a scene load, compares equal
            // to null through Unity's overloaded == and is rebuilt.
            if (window == null) {
                window = CreateCanvas(distance);
                windows[distance] = window;
            }
            return window;
        }

        static GameObject GetPrefab(string name) {
            return AssetUtils.GetPrefabView(name, true);
        }
        static GameObject CreateCanvas(int distance) {
            var window = new GameObject();
            if (distance == PopUpWindowDistance) {
                window.name = "Window(Pop)";
            } else if (distance == NormalWindowDistance) {
                window.name = "Window(Normal)";
            } else {
                window.name = "Window(" + distance + ")";
            }

            var canvas = window.AddComponent<Canvas>();

            if (distance == PopUpWindowDistance)  // pop window
            {
                canvas.renderMode = RenderMode.ScreenSpaceOverlay;
                // int.MaxValue places the pop-up overlay above other overlay canvases.
                canvas.sortingOrder = int.MaxValue;
            } else {
                var camera = Camera.main;
                if (camera.orthographic) {
                    canvas.renderMode = RenderMode.ScreenSpaceCamera;
                    canvas.worldCamera = camera;
                    // A larger distance puts the canvas further from the camera, so with the
                    // defaults the normal layer (10) renders in front of the background layer
                    // (100).
                    canvas.planeDistance = distance;
                } else {
                    canvas.renderMode = RenderMode.ScreenSpaceOverlay;
                    // Without an orthographic main camera, the negated key becomes the overlay's
                    // sortingOrder instead, so the background (100) still draws behind the normal
                    // layer (10).
                    canvas.sortingOrder = -distance;
                }
            }

            var scaleUI = window.AddComponent<CanvasScaler>();

            // 可以理解为寬高適配
            scaleUI.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            // ScaleWithScreenSize scales the layout against the design resolution, which is
            // 414x736 unless SetDesignResolution was called first.
            scaleUI.referenceResolution = _designResolution;
            // 添加射線檢查 用來監聽按鈕的鼠標點擊事件
            window.AddComponent<GraphicRaycaster>();
            // 添加器件
            window.AddComponent<CanvasGroup>();
            // The GraphicRaycaster lets uGUI elements on this canvas receive pointer events, and
            // the CanvasGroup is the component userInteractionEnabled toggles.
            return window;
        }
    }
}
