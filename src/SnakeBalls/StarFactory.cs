/*
 * Singleton pool that hands out Star effect instances through CreateStar and exposes starsRoot as
 * their parent transform.
 */
using UnityEngine;
using UniPool;

namespace SnakeBalls
{
    /// <summary>
    /// 创建 Star 效果
    /// </summary>
    [AddComponentMenu("SnakeBalls/StarFactory")]
    public class StarFactory : Pool<Star>
    {
        private static StarFactory instance;

        public static StarFactory Instance
        {
            get { return instance; }
        }

        protected override void Awake()
        {
            // A second factory destroys its own GameObject and skips base.Awake, so the first one
            // stays the pool.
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
            // Only the registered instance clears the static, so a destroyed duplicate cannot null
            // it.
            if (instance == this)
            {
                instance = null;
            }
        }

        public Star CreateStar()
        {
            return CreatePoolInstance();
        }

        //父对象
        public Transform starsRoot;
    }
}
