/*
 * Trigger on a food item that lets whatever touched it eat it, passing the item's value to the
 * eater's snake as balls and, in multi-player mode, as score.
 */
using Scripts.Core.Message;
using UnityEngine;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/BallItem_Collider")]
    public class BallItem_Collider : MonoBehaviour
    {
        public BallItem ballItem;
        void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                SoundManager.GetInstance().PlayEatAudio();
            }

            // Read before Hit, which returns the item to the pool.
            int score = this.ballItem.Value;

            MessageHandler.Instance.notify<BallItem>(Messages.EAT_FOOD, this.ballItem);
            this.ballItem.Hit();
            if (other.CompareTag("Player")) {
                SnakeManager.Instance.GetPlayerSnake().AddBalls(score);
                if (GameManager.GetInstance().GameMode == GameMode.Multiple) {
                    GameManager.score += score;
                    MessageHandler.Instance.notify<int>(Messages.SCORE_CHANGED, score);
                }
            } else if (other.CompareTag("AISnake")) {
                other.GetComponent<Ball>().BaseSnake.AddBalls(score);
            }
        }
    }
}
