/*
 * Singleton pool that hands out Ball instances: CreateBall draws one from the pool, strips
 * leftover "New Game Object" children, marks it as a non-AI ball and parents it under ballsRoot.
 */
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

        public Ball CreateBall()
        {
            var ball = CreatePoolInstance();
            foreach (Transform child in ball.gameObject.transform)
            {
                if (child.gameObject.name == "New Game Object")
                {
                    Destroy(child.gameObject);
                }
            }
            ball.IsAISnake = false;
            // With worldPositionStays false, the ball keeps its local position, rotation and scale
            // relative to ballsRoot.
            ball.transform.SetParent(ballsRoot, false);
            return ball;
        }


        protected override void Awake()
        {
            // Only the first factory registers and initializes the pool; any later one destroys
            // its own GameObject.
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
