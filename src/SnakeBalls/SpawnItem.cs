/*
 * Base for pooled spawned items; Extent can be overridden and reports 0 unless a subclass changes
 * it.
 */
using UniPool;
using UnityEngine;

namespace SnakeBalls
{
    /// <summary>
    ///   Spawned items behaviour.
    /// </summary>
    [AddComponentMenu("SnakeBalls/SpawnItem")]
    public class SpawnItem : PoolInstance
    {
        //如果1m的大小。那么这个值为 0.5
        protected virtual float Extent
        {
            get { return 0f; }
        }
    }
}
