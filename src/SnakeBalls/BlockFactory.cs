using UnityEngine;
using UniPool;

namespace SnakeBalls
{
    /// <summary>
    /// Class for creating block objects using a factory.
    /// </summary>
    [AddComponentMenu("SnakeBalls/BlockFactory")]
    public class BlockFactory : Pool<Block>
    {
        public Transform blocksRoot;
        private static BlockFactory instance;

        /// <summary>
        /// Instance/Singleton of factory.
        /// </summary>
        public static BlockFactory Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Create block.
        /// </summary>
        /// <returns>Block created.</returns>
        public Block CreateBlock()
        {
            Block block = CreatePoolInstance();
            // Each block gets the next id from a counter on GameManager; RecycleCurrentBlock looks
            // blocks up by this id.
            block.BlockId = GameManager.BlockIdPool++;
            block.transform.SetParent(blocksRoot, false);
            return block;
        }

        /// <summary>
        /// Resets the BlockFactory's instance (MonoBehavior).
        /// </summary>
        protected override void Awake()
        {
            // Only the first factory becomes the instance and sets up the pool; later copies are
            // destroyed.
            if (instance == null)
            {
                instance = this;

                base.Awake();
            }
            else
            {
                Debug.LogWarning("A singleton can only be instantiated once!");
                Destroy(gameObject);
            }
        }

        void OnDestroy()
        {
            // The instance is cleared only when this factory is the registered one, so a destroyed
            // duplicate cannot clear it.
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
