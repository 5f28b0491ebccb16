/*
 * Keeps instances of prefabs loaded from Resources so that they can be handed out again, one pool
 * per asset path (game prefabs lie under Prefabs/Game/, as AssetUtils lays them out). GetGame hands
 * out an idle instance or instantiates the prefab, tags the object with DisposeSelf, activates it
 * and calls its ISpawnHandlers. DisposeGameObject calls the IDisposeHandlers, deactivates the
 * object and parks it under the pool's own object until it is asked for again. Update destroys
 * instances left idle longer than their path's delete time and lets go of prefabs unused as long.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BranoLio
{
    /// <summary>
    /// Implemented by components of pooled objects; called each time the object is handed out.
    /// </summary>
    public interface ISpawnHandler
    {
        void OnSpawn();
    }

    /// <summary>
    /// Implemented by components of pooled objects; called each time the object is given back.
    /// </summary>
    public interface IDisposeHandler
    {
        void OnDispose();
    }

    public class ObjectPool : MonoSingleton<ObjectPool>
    {
        public enum LoadMode
        {
            Resource
        }

        /// <summary>
        /// The roots AssetUtils uses for game prefabs and views (its own constants are private).
        /// </summary>
        private const string GAME_ROOT_PATH = "Prefabs/Game/";
        private const string VIEW_ROOT_PATH = "Prefabs/View/";

        /// <summary>
        /// Seconds, on the real-time clock, that idle instances and unused prefabs of a path are
        /// kept when SetDeleteTime was not called for it; the same span as AudioSourcePool's.
        /// </summary>
        private const int DEFAULT_DELETE_TIME = 30;

        /// <summary>
        /// An idle instance with the realtimeSinceStartup value at which it was given back.
        /// </summary>
        private struct Item
        {
            public readonly GameObject mGameObject;
            public readonly float mTime;

            public Item(GameObject gameObject, float time)
            {
                mGameObject = gameObject;
                mTime = time;
            }
        }

        private class Pool
        {
            public GameObject Asset;
            /// <summary>
            /// Appended as instances come back, so sorted by ascending mTime; taken newest-first.
            /// </summary>
            public readonly List<Item> IdleItems = new List<Item>();
            public int InstanceDeleteTime = DEFAULT_DELETE_TIME;
            public int AssetDeleteTime = DEFAULT_DELETE_TIME;
            public float LastUseTime;
        }

        private Dictionary<string, Pool> mPools = new Dictionary<string, Pool>();

        /// <summary>
        /// The Resources path of a game prefab, for example "EmojiTile" gives
        /// "Prefabs/Game/EmojiTile".
        /// </summary>
        public static string GetGamePath(string name)
        {
            return AssetUtils.GetFullPath(name, null, GAME_ROOT_PATH);
        }

        /// <summary>
        /// The Resources path of a view prefab, the one AssetUtils.GetPrefabView loads.
        /// </summary>
        public static string GetViewPath(string viewName)
        {
            return AssetUtils.GetFullPath(viewName, null, VIEW_ROOT_PATH);
        }

        /// <summary>
        /// Hands out an instance of the game prefab Prefabs/Game/path/name, active and under the
        /// pool's object until the caller places it, or null when there is no such prefab.
        /// reuseIdle takes an idle instance when there is one; otherwise a new instance is made.
        /// A reused instance keeps the state its components had when it was given back (Start
        /// does not run again), so only a caller that sets that state again asks for reuse. The
        /// level does: it places, scales, masks and marks every tile as in the level itself. The
        /// tutorial does not: it needs new tiles, which stay out of the level state and so ignore
        /// taps while the tutorial moves them.
        /// </summary>
        public GameObject GetGame(string name, string path = null, bool reuseIdle = false)
        {
            return Spawn(AssetUtils.GetFullPath(name, path, GAME_ROOT_PATH), LoadMode.Resource, reuseIdle);
        }

        /// <summary>
        /// Gives an object that the pool handed out back for reuse.
        /// </summary>
        public void DisposeGameObject(GameObject go)
        {
            var pool = GetPool(go.GetComponent<DisposeSelf>().AssetPath);
            foreach (var handler in go.GetComponents<IDisposeHandler>())
            {
                handler.OnDispose();
            }

            go.SetActive(false);
            // Parked under the pool, so it no longer shows among its last parent's children and
            // does not die with that parent.
            go.transform.SetParent(transform, false);

            pool.LastUseTime = Time.realtimeSinceStartup;
            pool.IdleItems.Add(new Item(go, Time.realtimeSinceStartup));
        }

        /// <summary>
        /// Sets how long the pool of assetPath keeps things, in seconds of real time, -1 keeping
        /// them for good: instanceDeleteTime is how long an idle instance is kept before it is
        /// destroyed, and assetDeleteTime how long the loaded prefab is kept once the path has no
        /// idle instance and has not been used (nothing handed out or given back). T is the
        /// asset's type; the pool loads GameObject prefabs.
        /// </summary>
        public void SetDeleteTime<T>(string assetPath, LoadMode loadMode, int instanceDeleteTime, int assetDeleteTime)
            where T : Object
        {
            var pool = GetPool(assetPath);
            pool.InstanceDeleteTime = instanceDeleteTime;
            pool.AssetDeleteTime = assetDeleteTime;
        }

        private void Update()
        {
            float now = Time.realtimeSinceStartup;
            foreach (var pool in mPools.Values)
            {
                DeleteIdleItems(pool, now);

                if (pool.Asset && pool.IdleItems.Count <= 0 && pool.AssetDeleteTime >= 0
                    && now - pool.LastUseTime >= pool.AssetDeleteTime)
                {
                    pool.Asset = null;
                }
            }
        }

        private GameObject Spawn(string assetPath, LoadMode loadMode, bool reuseIdle)
        {
            var pool = GetPool(assetPath);
            pool.LastUseTime = Time.realtimeSinceStartup;

            GameObject go = null;
            if (reuseIdle)
            {
                go = TakeIdleItem(pool);
            }

            if (!go)
            {
                var asset = LoadAsset(assetPath, pool);
                if (!asset)
                {
                    Debug.Log("ObjectPool: no prefab at " + assetPath);
                    return null;
                }

                // Unity names the copy "<name>(Clone)", which TTStackController strips to find
                // the tile's sprite.
                go = Instantiate(asset, transform);
            }

            var disposeSelf = go.GetComponent<DisposeSelf>();
            if (!disposeSelf)
            {
                disposeSelf = go.AddComponent<DisposeSelf>();
            }
            disposeSelf.Init(assetPath, loadMode);

            go.SetActive(true);
            foreach (var handler in go.GetComponents<ISpawnHandler>())
            {
                handler.OnSpawn();
            }

            return go;
        }

        private Pool GetPool(string assetPath)
        {
            Pool pool;
            if (!mPools.TryGetValue(assetPath, out pool))
            {
                pool = new Pool();
                pool.LastUseTime = Time.realtimeSinceStartup;
                mPools.Add(assetPath, pool);
            }

            return pool;
        }

        private static GameObject LoadAsset(string assetPath, Pool pool)
        {
            if (!pool.Asset)
            {
                // LoadMode.Resource is the only mode there is.
                pool.Asset = Resources.Load<GameObject>(assetPath);
            }

            return pool.Asset;
        }

        /// <summary>
        /// Takes the most recently given back instance, skipping any destroyed while idle.
        /// </summary>
        private static GameObject TakeIdleItem(Pool pool)
        {
            while (pool.IdleItems.Count > 0)
            {
                var item = pool.IdleItems[pool.IdleItems.Count - 1];
                pool.IdleItems.RemoveAt(pool.IdleItems.Count - 1);
                if (item.mGameObject)
                    return item.mGameObject;
            }

            return null;
        }

        /// <summary>
        /// Destroys the instances idle for InstanceDeleteTime seconds or more. The list is sorted
        /// by time, so everything before the newest expired entry has expired too.
        /// </summary>
        private static void DeleteIdleItems(Pool pool, float now)
        {
            if (pool.InstanceDeleteTime < 0 || pool.IdleItems.Count <= 0)
                return;

            int toDeleteCount = 0;
            for (int i = pool.IdleItems.Count - 1; i >= 0; i--)
            {
                if (now - pool.IdleItems[i].mTime >= pool.InstanceDeleteTime)
                {
                    toDeleteCount = i + 1;
                    break;
                }
            }

            if (toDeleteCount <= 0)
                return;

            for (int i = 0; i < toDeleteCount; i++)
            {
                if (pool.IdleItems[i].mGameObject)
                    Destroy(pool.IdleItems[i].mGameObject);
            }
            pool.IdleItems.RemoveRange(0, toDeleteCount);
        }
    }
}
