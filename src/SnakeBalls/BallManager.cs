/*
 * Singleton that tracks one main ball and forgets it when that ball is returned to its pool, by
 * subscribing to the ball's onDestroyPoolInstance event.
 */
using UnityEngine;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/BallManager")]
    public class BallManager : MonoBehaviour
    {
        #region Main ball

        #region MainBall
        Ball mainBall;
        public Ball MainBall
        {
            // A ball already returned to the pool reads as null here, even if the field still
            // holds it.
            get { return this.mainBall != null && this.mainBall.PoolInstanceIsDestroyed ? null : this.mainBall; }
        }
        public void SetMainBall(Ball ball)
        {
            // Setting the same ball again does nothing, so the handler is never subscribed twice;
            // switching balls moves the subscription, so only the current ball can clear the
            // field.
            if (ball != this.mainBall)
            {
                if (this.mainBall != null)
                    this.mainBall.onDestroyPoolInstance -= this.OnDestroyMainBall;

                this.mainBall = ball;

                if (this.mainBall != null)
                    this.mainBall.onDestroyPoolInstance += this.OnDestroyMainBall;
            }
        }
        #endregion


        void Awake()
        {
            if (instance == null)
            {
                instance = this;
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
        void OnDestroyMainBall()
        {
            if (this.mainBall != null)
            {
                this.mainBall.onDestroyPoolInstance -= this.OnDestroyMainBall;
                this.mainBall = null;
            }
        }
        #endregion


        #region Singleton
        private static BallManager instance;
        public static BallManager Instance
        {
            get { return instance; }
        }
        #endregion Singleton
    }
}
