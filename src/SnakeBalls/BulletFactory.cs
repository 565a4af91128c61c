/*
 * Keeps one scene instance that pools bullets. CreateBullet takes a bullet from the pool and
 * parents it under ballsRoot. Awake claims the static instance before running the base pool's
 * Awake, so a duplicate never sets up its own pool.
 */
using UnityEngine;
using UniPool;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/BulletFactory")]
    public class BulletFactory : Pool<BulletItem>
    {
        public Transform ballsRoot;

        private static BulletFactory instance;

        public static BulletFactory Instance
        {
            get { return instance; }
        }

        public BulletItem CreateBullet()
        {
            BulletItem bulletItem = CreatePoolInstance();
            
            
            // false keeps the bullet's local position, rotation and scale rather than its world
            // pose.
            bulletItem.transform.SetParent(ballsRoot, false);

            return bulletItem;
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
