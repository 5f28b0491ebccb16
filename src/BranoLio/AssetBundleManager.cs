/*
 * Loads Unity asset bundles from the streaming assets folder and serves typed assets from them
 * through per-bundle caches. InitAsync loads the shader and common bundles once.
 * LoadSceneAssetBundleAsync swaps in a pair of scene bundles chosen by an index, unloading the
 * previous pair first. Scene and common lookups share GetAsset and GetAssetAsync, which cache
 * results by asset type and then by name; the scene cache is cleared whenever the scene bundles
 * are unloaded. FindShader searches the shader, common and scene bundles in that order before
 * Shader.Find, so it needs InitAsync to have finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BranoLio
{
    public class AssetBundleManager : MonoSingleton<AssetBundleManager>
    {
        private AssetBundle mShaderAssetBundle;
        private AssetBundle mCommonAssetBundle;
        private AssetBundle mSceneAssetBundle;
        private AssetBundle mGameSceneBundle;
        /// <summary>
        /// Handle of the scene load in progress, set back to null at the end of that load.
        /// </summary>
        private Coroutine mSceneCoroutine;

        /// <summary>
        /// 异步初始化
        /// </summary>
        public void InitAsync(System.Action onLoaded = null)
        {
            StartCoroutine(InitAsyncInternal(onLoaded));
        }

        private IEnumerator InitAsyncInternal(System.Action onLoaded = null)
        {
            var request = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + "/shader.assetbundle");
            // The bundles load one after another, and onLoaded runs only after both requests have
            // finished.
            yield return request;
            mShaderAssetBundle = request.assetBundle;

            request = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + "/common.assetbundle");
            yield return request;
            mCommonAssetBundle = request.assetBundle;

            onLoaded?.Invoke();
        }

        /// <summary>
        /// 传入index   会加载 privatix{index}.assetbundle  与 ttgamescene{index}.assetbundle  
        ///  异步加载
        /// </summary>
        public void LoadSceneAssetBundleAsync(int index, System.Action onLoaded = null)
        {
            // mIndex starts at -1, so the first request always loads. It is recorded before the
            // load finishes, so a repeat of the same index during a load also calls back at once.
            if (index == mIndex)
            {
                onLoaded?.Invoke();
                return;
            }

            mIndex = index;

            if (mSceneCoroutine != null)
            {
                // A replaced load stops where it stands, and its onLoaded is never invoked.
                StopCoroutine(mSceneCoroutine);
            }

            mSceneCoroutine = StartCoroutine(LoadSceneAssetBundleAsyncInternal(index, onLoaded));
        }

        private void UnloadSceneAssetBundle()
        {
            // The cache is cleared because Unload(true) destroys every object it holds.
            mSceneAssetDicts.Clear();
            mSceneAssetBundle.Unload(true);
            mSceneAssetBundle = null;
            // A load stopped between its two bundles leaves the game scene bundle unset.
            if (mGameSceneBundle)
            {
                mGameSceneBundle.Unload(true);
            }
            mGameSceneBundle = null;
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }

        /// <summary>
        /// 释放已经卸载的BundleAsset内存
        /// </summary>
        public void Unload()
        {
            // Unload(false) frees the bundles' own data but keeps assets already loaded from them
            // alive. UnloadUnusedAssets then frees those no longer referenced.
            mSceneAssetBundle.Unload(false);
            mGameSceneBundle.Unload(false);
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }

        private IEnumerator LoadSceneAssetBundleAsyncInternal(int index, System.Action onFinished)
        {
            if (mSceneAssetBundle)
            {
                UnloadSceneAssetBundle();
            }

            // For index 3 this reads privatix3.assetbundle and then ttgamescene3.assetbundle.
            var request = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + "/privatix" + index + ".assetbundle");
            yield return request;
            mSceneAssetBundle = request.assetBundle;

            request = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + "/ttgamescene" + index + ".assetbundle");
            yield return request;
            mGameSceneBundle = request.assetBundle;

            // Cleared before the callback so that a new load started inside onFinished keeps its
            // handle.
            mSceneCoroutine = null;
            onFinished?.Invoke();
        }

        public T GetSceneAsset<T>(string assetName) where T : UnityEngine.Object
        {
            return GetAsset<T>(assetName, mSceneAssetBundle, mSceneAssetDicts);
        }

        public void GetSceneAssetAsync<T>(string assetName, System.Action<T> onLoaded) where T : UnityEngine.Object
        {
            StartCoroutine(GetAssetAsync<T>(assetName, mSceneAssetBundle, mSceneAssetDicts, onLoaded));
        }

        public T GetCommonAsset<T>(string assetName) where T : UnityEngine.Object
        {
            return GetAsset<T>(assetName, mCommonAssetBundle, mCommonAssetDicts);
        }

        public void GetCommonAssetAsync<T>(string assetName, System.Action<T> onLoaded) where T : UnityEngine.Object
        {
            StartCoroutine(GetAssetAsync<T>(assetName, mCommonAssetBundle, mCommonAssetDicts, onLoaded));
        }

        private T GetAsset<T>(string assetName, AssetBundle assetBundle, Dictionary<System.Type, Dictionary<string, Object>> assetDicts) where T : UnityEngine.Object
        {
            var type = typeof(T);
            // Assets are cached per requested type and then per name, so Texture2D "a" and Sprite
            // "a" are separate entries.
            if (!assetDicts.TryGetValue(type, out var assetDict))
            {
                assetDict = new Dictionary<string, Object>();
                assetDicts.Add(type, assetDict);
            }

            if (!assetDict.TryGetValue(assetName, out var asset))
            {
                // With no bundle loaded the call returns null without caching, so the same name is
                // tried again once a bundle is present.
                if (!assetBundle)
                {
                    return default;
                }

                // A name missing from the bundle caches null, and later calls return null without
                // asking the bundle again.
                asset = assetBundle.LoadAsset<T>(assetName);
                assetDict.Add(assetName, asset);
            }

            return (T)asset;
        }

        private IEnumerator GetAssetAsync<T>(string assetName, AssetBundle assetBundle, Dictionary<System.Type, Dictionary<string, Object>> assetDicts, System.Action<T> onLoaded) where T : UnityEngine.Object
        {
            var type = typeof(T);
            if (!assetDicts.TryGetValue(type, out var assetDict))
            {
                assetDict = new Dictionary<string, Object>();
                assetDicts.Add(type, assetDict);
            }

            if (!assetDict.TryGetValue(assetName, out var asset))
            {
                if (!assetBundle)
                {
                    onLoaded?.Invoke(default);
                    yield break;
                }

                var request = assetBundle.LoadAssetAsync<T>(assetName);
                yield return request;

                // Unlike GetAsset, a failed asynchronous load leaves no cache entry.
                if (request == null || request.asset == null)
                {
                    onLoaded?.Invoke(default);
                    yield break;
                }

                asset = request.asset;

                // Another request for the same name may have filled the entry during the yield, so
                // the Add is guarded.
                if (!assetDict.ContainsKey(assetName))
                {
                    assetDict.Add(assetName, asset);
                }
            }

            onLoaded?.Invoke((T)asset);
        }

        private Dictionary<string, Shader> mShaderAssets = new Dictionary<string, Shader>();
        private Dictionary<System.Type, Dictionary<string, Object>> mCommonAssetDicts = new Dictionary<System.Type, Dictionary<string, Object>>();
        private Dictionary<System.Type, Dictionary<string, Object>> mSceneAssetDicts = new Dictionary<System.Type, Dictionary<string, Object>>();
        private int mIndex = -1;

        public Shader FindShader(string shaderName)
        {
            // Cached shaders come from the shader bundle, the common bundle or Shader.Find, never
            // from the scene bundle.
            if (mShaderAssets.TryGetValue(shaderName, out var shader))
            {
                return shader;
            }

            shader = mShaderAssetBundle.LoadAsset<Shader>(shaderName);
            if (shader)
            {
                mShaderAssets.Add(shaderName, shader);
                return shader;
            }

            shader = mCommonAssetBundle.LoadAsset<Shader>(shaderName);
            if (shader)
            {
                mShaderAssets.Add(shaderName, shader);
                return shader;
            }

            // A shader found only in the scene bundle is returned uncached, so it is looked up
            // again after the scene bundles change.
            shader = mSceneAssetBundle ? mSceneAssetBundle.LoadAsset<Shader>(shaderName) : null;
            if (shader)
            {
                return shader;
            }

            // The Shader.Find result is cached even when null, so later calls for that name skip
            // the bundle searches.
            shader = Shader.Find(shaderName);
            mShaderAssets.Add(shaderName, shader);

            return shader;
        }
    }

}
