using UnityEngine;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/BallFactory")]
    public class BallFactory : UniPool.Pool<Ball>
    {

        public Transform ballsRoot;
        private static BallFactory instance;
        public static BallFactory Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Children named "New Game Object" are removed on reuse as well, and the ball is set back
        /// to player-owned and reparented under ballsRoot, keeping its local transform.
        /// </summary>
        public Ball CreateBall()
        {
            var pos = CreatePoolInstance();
            foreach (Transform child in pos.gameObject.transform)
            {
                if (child.gameObject.name == "New Game Object")
                {
                    Destroy(child.gameObject);
                }
            }
            pos.IsAISnake = false;
            pos.transform.SetParent(ballsRoot, false);
            return pos;
        }


        /// <summary>
        /// The first factory keeps the pool. Any later copy destroys its own GameObject.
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
