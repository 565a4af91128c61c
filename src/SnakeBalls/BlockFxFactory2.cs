/*
 * Scene-wide pool of broken-block effects. CreateBlockFx takes an effect from the pool and parents
 * it under blockFxsRoot. Awake claims the static instance before running the base pool's Awake, so
 * a duplicate never sets up its own pool.
 */
using UnityEngine;
using UniPool;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/BlockFxFactory2")]
    public class BlockFxFactory2 : Pool<BlockFxBroken>
    {
        public BlockFxBroken blockFxModel;
        public Transform blockFxsRoot;

        private static BlockFxFactory2 instance;

        public static BlockFxFactory2 Instance
        {
            get { return instance; }
        }

        public BlockFxBroken CreateBlockFx()
        {
            BlockFxBroken blockFx = CreatePoolInstance();
            
            // false keeps the effect's local position, rotation and scale rather than its world
            // pose.
            blockFx.transform.SetParent(blockFxsRoot, false);

            return blockFx;
        }

        protected override void Awake()
        {
            if (instance == null)
            {
                instance = this;
                base.Awake();
            }
            else
            {
                Debug.LogWarning("A singleton can only be instantiated once!");
                // Only the duplicate is destroyed; its OnDestroy leaves the first instance
                // registered.
                Destroy(gameObject);
            }
        }

        void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
