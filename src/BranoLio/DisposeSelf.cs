/*
 * Records the asset path and the load mode a pooled object was created with; only Init can set
 * them, and it sets both together.
 */
using UnityEngine;

namespace BranoLio
{
    [DisallowMultipleComponent]
    public class DisposeSelf : MonoBehaviour
    {
        public ObjectPool.LoadMode LoadMode { get; private set; }
        public string AssetPath { get; private set; }

        public void Init(string assetPath, ObjectPool.LoadMode loadMode)
        {
            this.AssetPath = assetPath;
            this.LoadMode = loadMode;
        }
    }
}
