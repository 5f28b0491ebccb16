/*
 * Shows and closes UI views on numbered canvas layers through WindowManager. It keeps its own
 * record of which view names are open on each layer, so HasPopupView can answer from that record.
 * View prefabs are cached by name the first time a view is shown. Init sets up the canvas of each
 * layer and should run before any view is shown. Closing waits for every UIDOTween close animation
 * under the view to finish before the view is removed from the record and closed.
 */
using System.Collections.Generic;
using DG.Tweening;
using BranoLio;
using UnityEngine;
using UnityEngine.UI;

namespace PrivaTix
{
    public class TTWindowController : Singleton<TTWindowController>
    {
        /// <summary>
        /// SetPopupWindowCanvas also uses these layer numbers as the canvas sorting order, so a
        /// higher value draws on top. TT_MAIN_CASH_LAYER (89) sits between popup (80) and guide
        /// (90).
        /// </summary>
        public const int TT_BASE_CANVAS_LAYER = 30;
        public const int TT_NORMAL_CANVAS_LAYER = 60;
        public const int TT_POPUP_CANVAS_LAYER = 80;
        public const int TT_GUIDE_CANVAS_LAYER = 90;
        
        public const int TT_MAIN_CASH_LAYER = 89;
        private static Vector2 StandardResolution = new Vector2(1080, 1920);
        private static Dictionary<string, GameObject> mViewPrefabs = new Dictionary<string, GameObject>();
        /// <summary>
        /// The key is a layer and the value is the set of view names shown on it. ShowView fills it
        /// and CloseViewInternal empties it.
        /// </summary>
        private static Dictionary<int, HashSet<string>> mLayerViews = new Dictionary<int, HashSet<string>>();
        
        public static void Init()
        {
            SetPopupWindowCanvas(TT_NORMAL_CANVAS_LAYER);
            SetPopupWindowCanvas(TT_POPUP_CANVAS_LAYER);
            SetPopupWindowCanvas(TT_BASE_CANVAS_LAYER);
            SetPopupWindowCanvas(TT_GUIDE_CANVAS_LAYER);
            SetPopupWindowCanvas(TT_MAIN_CASH_LAYER);
        }
        
        public static void PreloadAsync()
        {
        }

        public static GameObject ShowBaseView(string viewName)
        {
            return ShowView(viewName, TT_BASE_CANVAS_LAYER);
        }
        
        public static GameObject ShowNormalView(string viewName)
        {
            return ShowView(viewName, TT_NORMAL_CANVAS_LAYER);
        }
        
        public static GameObject ShowPopupView(string viewName)
        {
            return ShowView(viewName, TT_POPUP_CANVAS_LAYER);
        }
        
        public static GameObject ShowGuideView(string viewName)
        {
            return ShowView(viewName, TT_GUIDE_CANVAS_LAYER);
        }

        /// <summary>
        /// distance is the layer number. The set for the layer is created before the view is shown,
        /// so the layer has an entry even if showing fails. A name is recorded only when
        /// WindowManager returns a live view.
        /// </summary>
        public static GameObject ShowView(string viewName, int distance)
        {
            if (!mLayerViews.TryGetValue(distance, out var viewNames))
            {
                viewNames = new HashSet<string>();
                mLayerViews.Add(distance, viewNames);
            }
            
            // This puts the prefab into the cache before WindowManager shows the view. The
            // returned prefab is not used here.
            LoadView(viewName);
            var view = WindowManager.ShowView(viewName, distance);
            if (view && !viewNames.Contains(viewName))
            {
                viewNames.Add(viewName);
            }

            return view;
        }

        public static void CloseView(string viewName, System.Action closeAction = null)
        {
            var view = GetView(viewName);
            if (!view)
            {
                return;
            }
            
            var dotweens = view.GetComponentsInChildren<UIDOTween>();
            if(dotweens != null && dotweens.Length > 0)
            {
                //根据动画时间，决定销毁时间
                var leftCount = dotweens.Length;
                foreach(var dtween in dotweens)
                {
                    dtween.DoCloseTween(() => {
                        // Each tween's callback counts down, and only the last one goes on. With 3
                        // tweens the third callback brings the count from 1 to 0, so the view is
                        // closed once.
                        if (--leftCount > 0)
                        {
                            return;
                        }
                        // The view is detached from its canvas before it is closed.
                        view.transform.SetParent(null);
                        CloseViewInternal(viewName);
                        closeAction?.Invoke();
                    });
                }
            }
            else
            {
                view.transform.SetParent(null);
                CloseViewInternal(viewName);
                closeAction?.Invoke();
            }
        }

        /// <summary>
        /// Removes the name from the first layer set that holds it and then stops looking. If the
        /// name were recorded on two layers, the other set would keep it.
        /// </summary>
        private static void CloseViewInternal(string viewName)
        {
            foreach (var viewNameKv in mLayerViews)
            {
                if (viewNameKv.Value.Contains(viewName))
                {
                    viewNameKv.Value.Remove(viewName);
                    break;
                }
            }

            WindowManager.CloseView(viewName);
        }

        private static void SetPopupWindowCanvas(int layer)
        {
            var canvas = WindowManager.GetWindow(layer).GetComponent<Canvas>();
            canvas.worldCamera = Camera.main;
            canvas.sortingOrder = layer;
            canvas.planeDistance = 100f;
            // 5 is Unity's built-in UI layer.
            canvas.gameObject.layer = 5;
            var canvasScaler = WindowManager.GetWindow(layer).GetComponent<CanvasScaler>();
            // With Expand and a 1080x1920 reference, the canvas scales so the whole reference area
            // stays visible on any screen ratio.
            canvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
            canvasScaler.referenceResolution = StandardResolution;
        }

        public static GameObject GetCanvas(int layer)
        {
            return WindowManager.GetWindow(layer);
        }
        
        public static GameObject GetView(string viewName)
        {
            return WindowManager.GetView(viewName);
        }

        public static void SetViewInactive(string viewName)
        {
            var view = GetView(viewName);
            if (view)
            {
                view.SetActive(false);
            }
        }

        public static GameObject GetActiveView(string viewName)
        {
            var view = GetView(viewName);
            if (view)
            {
                view.SetActive(true);
            }

            return view;
        }
        
        private static void LoadViewAsync(string viewName, System.Action<GameObject> callback = null)
        {
            if(mViewPrefabs.TryGetValue(viewName, out var viewPrefab))
            {
                callback?.Invoke(viewPrefab);
                return;
            }
            
            var path = ObjectPool.GetViewPath(viewName);
            var request = Resources.LoadAsync<GameObject>(path);
            request.completed += (a)=> {
                // The cache is checked again because another load of the same name may have
                // finished first. Without this check, the Add below would throw on a duplicate
                // key.
                if(mViewPrefabs.TryGetValue(viewName, out viewPrefab))
                {
                    callback?.Invoke(viewPrefab);
                    return;
                }
                
                viewPrefab = request.asset as GameObject;
                mViewPrefabs.Add(viewName, viewPrefab);
                callback?.Invoke(viewPrefab);
            };
        }

        private static GameObject LoadView(string viewName)
        {
            // Loads synchronously on a cache miss. Whatever GetPrefabView returns is cached, a
            // null result included, and is not loaded again.
            if(!mViewPrefabs.TryGetValue(viewName, out var viewPrefab))
            {
                viewPrefab = AssetUtils.GetPrefabView(viewName);
                mViewPrefabs.Add(viewName, viewPrefab);
            }

            return viewPrefab;
        }

        /// <summary>
        /// Looks only at the normal and popup layers, and reads this class's own record, not
        /// WindowManager.
        /// </summary>
        public static bool HasPopupView()
        {
            return HasViewInWindow(TT_NORMAL_CANVAS_LAYER) || HasViewInWindow(TT_POPUP_CANVAS_LAYER);
        }
        
        public static bool HasViewInWindow(int layer)
        {
            return mLayerViews.TryGetValue(layer, out var viewNames) && viewNames != null && viewNames.Count > 0;
        }
    }
}
