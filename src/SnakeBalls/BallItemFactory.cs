/*
 * Singleton pool for food items. CreateBallItem draws a BallItem, gives it the next running food
 * id, applies its skin, index and total, names it, and parents it under ballItemsRoot.
 */
using UnityEngine;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/BallItemFactory")]
    public class BallItemFactory : UniPool.Pool<BallItem>
    {
        #region Pool
        /// <summary>
        /// Static, so the counter keeps rising across factory instances and is not reset here; each
        /// item receives the value from before the increment.
        /// </summary>
        static int FOOD_ID = 0;
        static BallItemFactory instance;
        public static BallItemFactory Instance
        {
            get { return instance; }
        }

        public Transform ballItemsRoot;
        public Mesh[] meshes;
        public Material[] materials;
        #endregion

        #region Factory Method
        public BallItem CreateBallItem(int skinId = -1, int id = 0,int total = 0)
        {
            // -1 becomes skin 1, as in BallItem.ChangeSkin.
            int skin = skinId == -1 ? 1 : skinId;
            var ballItem = CreatePoolInstance();
            ballItem.foodId = FOOD_ID++;
            ballItem.ResetProperty(skin, id, total);
            ballItem.name = "Food(Clone)";
            ballItem.transform.SetParent(ballItemsRoot, false);
            return ballItem;
        }
        #endregion

        /// <summary>
        /// A second factory destroys its own GameObject without initializing the pool.
        /// </summary>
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
                Destroy(this.gameObject);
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
