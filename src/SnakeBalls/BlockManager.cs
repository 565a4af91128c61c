/*
 * Keeps one scene instance that holds a list of registered blocks and raises the static onBlockHit
 * event when a block reports a hit. Blocks add and remove themselves through Register and
 * Unregister. Duplicates are not rejected, and Remove drops only the first match.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/BlockManager")]
    public class BlockManager : MonoBehaviour
    {
        /// <summary>
        /// Static, so handlers attached here stay attached when the manager instance is replaced.
        /// </summary>
        public static System.Action onBlockHit;

        private static BlockManager instance;
        private List<Block> blocks = new List<Block>();

        public static BlockManager Instance
        {
            get { return instance; }
        }

        public List<Block> Blocks
        {
            get { return blocks; }
        }

        public void Register(Block block)
        {
            blocks.Add(block);
        }

        public void Unregister(Block block)
        {
            blocks.Remove(block);
        }

        /// <summary>
        /// The block argument is not forwarded; handlers only learn that some block was hit.
        /// </summary>
        public void NotifyBlockHit(Block block)
        {
            if (onBlockHit != null)
            {
                onBlockHit();
            }
        }

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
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
