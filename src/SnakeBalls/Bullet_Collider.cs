/*
 * On any trigger contact, tells a Block_Collider found on the other collider or its parents to
 * break, then marks the bullet dead and pools it.
 */
using UnityEngine;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/Bullet_Collider")]
    public class Bullet_Collider : MonoBehaviour
    {
        public BulletItem ballItem;

        private void OnTriggerEnter(Collider other)
        {
            // ball is null unless the other collider carries a Ball component; it is passed on as
            // is.
            Ball ball = other.GetComponent<Ball>();
            if (other.GetComponentInParent<Block_Collider>() != null)
            {
                other.GetComponentInParent<Block_Collider>().BrokenCube(ball);
            }

            ballItem.isAlive = false;
            ballItem.DestroyPoolInstance();
        }
    }
}
