/*
 * Keeps one persistent SpriteLoader that loads sprite atlases from Resources under "Atlas/{name}"
 * and caches them by atlas name. The same loader answers SpriteAtlasManager.atlasRequested, so
 * late-bound atlases come from this cache. Unloading drops the cached entries and asks Resources
 * to free unused assets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

namespace BranoLio
{
    /// <summary>
    /// 用来加载 SpriteAtlas, 并缓存
    /// </summary>
    public class SpriteLoader : MonoBehaviour
    {
        public static SpriteLoader Instance { get; private set; }
        
        // Key 是 AtlasName
        private Dictionary<string, SpriteAtlas> mAtlasPool = new Dictionary<string, SpriteAtlas>();
        
        /// <summary>
        /// Creates the loader only when none exists. Awake then registers it.
        /// </summary>
        public static void Init()
        {
            if (Instance)
                return;
            
            var go = new GameObject("SpriteLoader");
            go.AddComponent<SpriteLoader>();
        }
        
        private void Awake()
        {
            // A newer instance replaces an older one. The old one's OnDestroy removes its
            // atlasRequested handler, so only one handler stays subscribed.
            if (Instance && Instance != this)
            {
                Destroy(Instance.gameObject);
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);
            
            SpriteAtlasManager.atlasRequested += OnAtlasRequested;
        }

        private void OnDestroy()
        {
            SpriteAtlasManager.atlasRequested -= OnAtlasRequested;
        }

        
        private void OnAtlasRequested(string atlasName, System.Action<SpriteAtlas> callback)
        {
            // Passes null to the engine when no atlas with that name is found.
            callback(LoadAtlas(atlasName));
        }

        public SpriteAtlas LoadAtlas(string atlasName)
        {
            if (mAtlasPool.TryGetValue(atlasName, out var result))
            {
                return result;
            }
            
            result = Resources.Load<SpriteAtlas>($"Atlas/{atlasName}");
            // A miss is not cached, so each later request for the same name calls Resources.Load
            // again.
            if (result == null)
            {
                return null;
            }
            
            mAtlasPool.Add(atlasName, result);
            
            return result;
        }

        public Sprite LoadSprite(string atlasName, string spriteName)
        {
            var atlas = LoadAtlas(atlasName);
            if (!atlas)
            {
                return null;
            }

            return atlas.GetSprite(spriteName);
        }

        public void UnloadAtlas(string atlasName)
        {
            if (!mAtlasPool.TryGetValue(atlasName, out var result))
            {
                return;
            }
            
            // Unknown names return early. A known atlas is unloaded and then removed from the
            // cache, so the next LoadAtlas reloads it.
            Resources.UnloadAsset(result);
            mAtlasPool.Remove(atlasName);

            Resources.UnloadUnusedAssets();
        }

        public void UnloadAllAtlas()
        {
            foreach (var atlas in mAtlasPool.Values)
            {
                Resources.UnloadAsset(atlas);
            }
                
            mAtlasPool.Clear();
            
            Resources.UnloadUnusedAssets();
        }
    }
}
