/*
 * Keeps one scene instance that pools star blocks. CreateBlock takes a block from the pool, gives
 * it an id and parents it under blocksRoot while keeping its local transform. Awake claims the
 * static instance before running the base pool's Awake.
 */
using UnityEngine;
using UniPool;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/StarBlockFactory")]
    public class StarBlockFactory : Pool<Block>
    {
        public Transform blocksRoot;

        private static StarBlockFactory instance;

        public static StarBlockFactory Instance
        {
            get { return instance; }
        }

        public Block CreateBlock()
        {
            Block block = CreatePoolInstance();
            // The counter is shared with the other block factories: if it holds 20, this block
            // gets 20 and the next block from any factory gets 21.
            block.BlockId = GameManager.BlockIdPool++;
            
           block.transform.SetParent(blocksRoot, false);

            return block;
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
