/*
 * Loads game content by name from Resources, each getter adding a fixed root folder that
 * GetFullPath joins with an optional subfolder and the name. AddViewByPrefab places a loaded
 * prefab under a UI parent. A lazily created singleton component keeps loaded asset bundles by
 * name and an index from each asset's name to the asset. Its loaders read bundles from
 * StreamingAssets, either at once or over several frames in a coroutine, and fill that index after
 * each bundle loads.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace BranoLio
{
    public class AssetUtils : MonoBehaviour
    {
        /// <summary>
        /// Roots are relative to a Resources folder and end in a slash, so joining a subfolder or
        /// name adds no extra separator.
        /// </summary>
        const string DEFAULT_PREFAB_ROOT_PATH = "Prefabs/View/";
        const string DEFAULT_GAME_PATH = "Prefabs/Game/";
        const string DEFAULT_ANIMATION_PATH = "Prefabs/Animation/";
        const string DEFAULT_NATIVEADS_PATH = "Prefabs/NativeAds/";
        const string DEFAULT_SPRITE_PATH = "Sprites/";
        const string DEFAULT_PARTICLE_PATH = "Prefabs/ParticleSystem/";
        const string DEFAULT_MATERIAL_PATH = "Materials/";
        const string DEFAULT_SOUND_PATH = "Sounds/";
        const string DEFAULT_CONFIG_PATH = "Configs/";
        public static GameObject GetPrefabView(string name, bool needDefaltPath = true)
        {
            return GetView(name, null, needDefaltPath);
        }

        /// <summary>
        /// With needDefaltPath false no root is added, so path and name alone form the Resources
        /// path.
        /// </summary>
        public static GameObject GetView(string name, string path = null, bool needDefaltPath = true)
        {
            return Get<GameObject>(name, path, needDefaltPath ? DEFAULT_PREFAB_ROOT_PATH : null);
        }

        public static GameObject GetGame(string name, string path = null)
        {
            return Get<GameObject>(name, path, DEFAULT_GAME_PATH);
        }

        public static GameObject GetAnimation(string name, string path = null)
        {
            return Get<GameObject>(name, path, DEFAULT_ANIMATION_PATH);
        }

        public static Sprite GetSprite(string name, string path = null)
        {
            return Get<Sprite>(name, path, DEFAULT_SPRITE_PATH);
        }

        public static Material GetMaterial(string name, string path = null)
        {
            return Get<Material>(name, path, DEFAULT_MATERIAL_PATH);
        }

        public static AudioClip GetSound(string name, string path = null)
        {
            return Get<AudioClip>(name, path, DEFAULT_SOUND_PATH);
        }

        /// <summary>
        /// The folder is passed as the path argument with no root, giving Prefabs/ParticleSystem/
        /// plus the name; a missing prefab is logged as an error and null is still returned.
        /// </summary>
        public static GameObject GetParticle(string particleName)
        {
            var particle = Get<GameObject>(particleName, DEFAULT_PARTICLE_PATH);
            if (particle == null)
            {
                Debug.LogError(particleName + " : 此粒子效果不存在");
            }
            return particle;
        }

        /// <summary>
        /// A null prefab returns null without instantiating anything; _UIRoot must not be null.
        /// </summary>
        public static GameObject AddViewByPrefab(GameObject _Prefab, GameObject _UIRoot, int sibIdx = -1)
        {
            if (_Prefab == null)
            {
                return null;
            }
            Transform uiRoot = _UIRoot.transform;
            // Passing false keeps the prefab's local position, rotation and scale relative to the
            // new parent rather than its world placement.
            GameObject ret = GameObject.Instantiate(_Prefab, uiRoot, false);
            // Only indexes above 0 are applied, so both the default -1 and 0 leave the new object
            // as the last child.
            if (sibIdx > 0)
            {
                ret.transform.SetSiblingIndex(sibIdx);
            }
            return ret;
        }

        #region AssetBundle
        /// <summary>
        /// Receives true only if every requested bundle loaded.
        /// </summary>
        public delegate void AssetUtilsAction(bool success);
        
        static AssetUtils _instance;
        Dictionary<string, AssetBundle> assetBundles;
        /// <summary>
        /// Asset names must be unique across bundles, because a later asset with the same name
        /// overwrites the earlier entry.
        /// </summary>
        Dictionary<string, Object> assets;  //唯一名字的资源索引表
        private AssetUtils() { }

        /// <summary>
        /// On first use it finds or creates a GameObject named after the class, adds this
        /// component, builds the dictionaries in Init and keeps the object across scene loads.
        /// </summary>
        public static AssetUtils Instance
        {
            get
            {
                if (_instance == null)
                {
                    string name = typeof(AssetUtils).Name;
                    GameObject go = GameObject.Find(name);
                    if(go == null)
                    {
                        go = new GameObject(name);
                    }
                    _instance = go.AddComponent<AssetUtils>();
                    _instance.Init();
                    DontDestroyOnLoad(go);
                }
                return _instance;
            }
        }

        void Init()
        {
            assetBundles = new Dictionary<string, AssetBundle>();
            assets = new Dictionary<string, Object>();
        }
        
        /// <summary>
        /// Loads all of the bundle's assets over several frames and then adds each one to the name
        /// index.
        /// </summary>
        IEnumerator CreateAssetIndexesAsync(AssetBundle assetBundle)
        {
            AssetBundleRequest request = assetBundle.LoadAllAssetsAsync();
            yield return request;
            foreach (var asset in request.allAssets)
            {
                _instance.assets[asset.name] = asset;
            }
        }
        
        /// <summary>
        /// Names already in assetBundles are skipped. A bundle that fails marks the result false,
        /// but the remaining names are still tried, and the callback runs once at the end.
        /// </summary>
        IEnumerator LoadFromFileAsync(string[] names, AssetUtilsAction action=null)
        {
            bool success = true;
            foreach (string name in names)
            {
                if (!assetBundles.ContainsKey(name))
                {
                    // The file is looked up by the lowercased name, so "UI" reads the file "ui",
                    // while the dictionary key stays "UI".
                    string assetBundlePath = Path.Combine(Application.streamingAssetsPath, name.ToLower());
                    AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(assetBundlePath);
                    yield return request;

                    AssetBundle assetBundle = request.assetBundle;
                    if(assetBundle != null)
                    {
                        assetBundles[name] = assetBundle;
                        // Waiting on the nested coroutine makes indexing finish before the next
                        // bundle starts and before the callback runs.
                        yield return CreateAssetIndexesAsync(assetBundle);
                    }
                    else
                    {
                        success = false;
                    }
                }
            }
            if (action != null)
            {
                action(success);
            }
        }
        
        /// <summary>
        /// Runs as a coroutine on this component, so the component must stay active until the
        /// callback fires.
        /// </summary>
        void StartLoadAssetBundleAsync(string[] names, AssetUtilsAction action)
        {
            StartCoroutine(LoadFromFileAsync(names,action));
        }
        
        void CreateAssetIndexes(AssetBundle assetBundle)
        {
            foreach (var asset in assetBundle.LoadAllAssets())
            {
                _instance.assets[asset.name] = asset;
            }
        }

        /// <summary>
        /// Blocking counterpart of LoadFromFileAsync with the same skip, key and failure rules; it
        /// returns the combined result instead of calling back.
        /// </summary>
        bool LoadFromFile(string[] names)
        {
            bool success = true;
            foreach (string name in names)
            {
                if (!assetBundles.ContainsKey(name))
                {
                    string assetBundlePath = Path.Combine(Application.streamingAssetsPath, name.ToLower());
                    AssetBundle assetBundle = AssetBundle.LoadFromFile(assetBundlePath);
                    if (assetBundle != null)
                    {
                        assetBundles[name] = assetBundle;
                        CreateAssetIndexes(assetBundle);
                    }
                    else
                    {
                        success = false;
                    }
                }
            }
            return success;
        }
       
        bool StartLoadAssetBundle(string[] names)
        {
            return LoadFromFile(names);
        }
        
        public static void LoadAssetBundleAsync(string name, AssetUtilsAction action)
        {
            if (action != null)
            {
                action(false);
            }
        }  

        public static void LoadAssetBundleAsync(string[] names, AssetUtilsAction action)
        {
            if (action != null)
            {
                action(false);
            }
        }


        public static bool LoadAssetBundle(string name)
        {
            return false;
        }

        public static bool LoadAssetBundle(string[] names)
        {
            return false;
        }
        
        /// <summary>
        /// Uses _instance directly, so the singleton must already exist through Instance; a null or
        /// unknown name does nothing.
        /// </summary>
        public static void UnloadAssetBundle(string name)
        {
            if (name == null) return;

            AssetBundle assetBundle = null;
            _instance.assetBundles.TryGetValue(name, out assetBundle);
            if (assetBundle != null)
            {
                // Unload(true) also destroys objects already loaded from the bundle, so their
                // entries, now null, leave the name index.
                assetBundle.Unload(true);
                _instance.assetBundles.Remove(name);
                foreach (var key in new List<string>(_instance.assets.Keys))
                {
                    if (_instance.assets[key] == null)
                    {
                        _instance.assets.Remove(key);
                    }
                }
            }
        }
        #endregion

        public static T Get<T>(string name, string path=null) where T : Object
        {
            return Resources.Load<T>(GetFullPath(name, path, null));
        }

         /// <summary>
         /// Private overload the typed getters use to add their root folder.
         /// </summary>
         static T Get<T>(string name, string path=null,string root = null) where T : Object
        {
            return Resources.Load<T>(GetFullPath(name, path,root));
        }

        /// <summary>
        /// Joins root, path and name in that order with Path.Combine, skipping null parts and
        /// removing one leading slash from each. For example, root "Prefabs/View/" with name "Shop"
        /// gives "Prefabs/View/Shop"; all three null gives null.
        /// </summary>
        public static string GetFullPath(string name, string path, string root)
        {
            string fullPath = null;
            if (root != null)
            {
                if (root.StartsWith("/"))
                {
                    root = root.Remove(0, 1);
                }
                fullPath = root;
            }
            if (path != null)
            {
                if (path.StartsWith("/"))
                {
                    path = path.Remove(0, 1);
                }
                fullPath = fullPath == null ? path : Path.Combine(fullPath, path);
            }
            if (name != null)
            {
                if (name.StartsWith("/"))
                {
                    name = name.Remove(0, 1);
                }
                fullPath = fullPath == null ? name : Path.Combine(fullPath, name);
            }

            return fullPath;
        }
        
    }
}
