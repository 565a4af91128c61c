/*
 * Resolves contacts between balls of snakes tagged Player or AISnake. OnCollisionEnter settles
 * head-to-head hits by z position and gives the player a 0.05 margin. OnTriggerEnter lets a head
 * (Ball Id 0) eat a non-head ball of another snake, which grows the eater and, in multiple mode,
 * scores for the player. Both touching balls receive each event, so both handlers carry guards
 * against handling one contact twice.
 */
using UnityEngine;
using Scripts.Utils;

namespace SnakeBalls
{
	/// <summary>
	///	各个蛇身体碰撞体的
	/// </summary>
	[AddComponentMenu("SnakeBalls/SnakeBody_Collider")]
	public class SnakeBody_Collider : MonoBehaviour 
	{
		//碰撞检测
		void OnCollisionEnter(Collision collision)
		{
			Collider goHit = collision.collider;
		    var hitBall = goHit.GetComponent<Ball>();
		    var bodyBall = GetComponent<Ball>();
			if (hitBall == null || bodyBall == null)
			{
				return;
			}

			// Player-to-Player contacts match none of these pairings and are ignored.
			if ((CompareTag("Player") && goHit.CompareTag("AISnake")) 
				|| (CompareTag("AISnake") && goHit.CompareTag("Player"))
				|| (CompareTag("AISnake") && goHit.CompareTag("AISnake")))
			{
				// This side proceeds only when its own SnakeId is at least the other's.
				if (hitBall.BaseSnake.SnakeId > bodyBall.BaseSnake.SnakeId)
				{
					// Only handle collisions initiated with smaller snakes.
					// Avoids duplicate handling.
					return;
				}

				// Avoid head/head collisions between same snakes.
				if ((CompareTag("AISnake") && goHit.CompareTag("AISnake"))
				    && (hitBall.BaseSnake.SnakeId == bodyBall.BaseSnake.SnakeId))
				{
					return;
				}

				// Proceed only if both balls are the heads.
				if ((bodyBall.Id == 0) && (hitBall.Id == 0))
				{
					{
                        // Between two AI heads the smaller z wins: SnakeKilledByOtherSnake is
                        // called on the other snake with the winner as argument, and equal z goes
                        // against this ball's snake.
                        if (CompareTag("AISnake") && goHit.CompareTag("AISnake"))
                        {
                            if (bodyBall.transform.position.z < hitBall.transform.position.z)
                            {
                                hitBall.BaseSnake.SnakeKilledByOtherSnake(bodyBall.BaseSnake);
                            }
                            else
                            {
                                bodyBall.BaseSnake.SnakeKilledByOtherSnake(hitBall.BaseSnake);
                            }
                        }

						if (CompareTag("Player"))
						{
						    // A tie within 0.05 still goes to the player: player z 1.00 against AI
						    // z 0.97 gives 1.00 < 1.02, so the AI snake is killed.
						    const float tolerance = 0.05f;
						    if (bodyBall.transform.position.z < (hitBall.transform.position.z + tolerance))
							{
								hitBall.BaseSnake.SnakeKilledByOtherSnake(bodyBall.BaseSnake);
								Utils.Vibrate();
							}
							else
							{
								bodyBall.BaseSnake.SnakeKilledByOtherSnake(hitBall.BaseSnake);
							}
						}

						if (goHit.CompareTag("Player"))
						{
						    const float tolerance = 0.05f;
						    // This AI head needs a lead of more than 0.05: AI z 0.97 against
						    // player z 1.00 gives 0.97 < 0.95, which is false, so this AI snake is
						    // killed.
						    if (bodyBall.transform.position.z < (hitBall.transform.position.z - tolerance))
							{
								hitBall.BaseSnake.SnakeKilledByOtherSnake(bodyBall.BaseSnake);
							}
							else
							{
								bodyBall.BaseSnake.SnakeKilledByOtherSnake(hitBall.BaseSnake);
								Utils.Vibrate();
							}
						}
					}
				}
			}
		}

		//触发检测
		void OnTriggerEnter(Collider other)
		{
			if ((CompareTag("Player") && other.CompareTag("AISnake")) 
				|| (CompareTag("AISnake") && other.CompareTag("Player")) 
				|| (CompareTag("AISnake") && other.CompareTag("AISnake")))
			{
			    var otherBall = other.GetComponent<Ball>();
			    var bodyBall = GetComponent<Ball>();

				if (CompareTag("AISnake") && other.CompareTag("AISnake")
				    && otherBall.BaseSnake.SnakeId == bodyBall.BaseSnake.SnakeId)
				{
					// Avoid self collisions if both balls belong to the same snake.
					return;
				}

				// Both balls' scripts get the contact: the first eats the ball, the second finds it
				// gone.
				if (otherBall.PoolInstanceIsDestroyed || bodyBall.PoolInstanceIsDestroyed)
				{
					return;
				}
                
				// Only a head meeting a non-head ball counts; two heads or two body balls do
				// nothing here.
				if (otherBall.Id == 0 && bodyBall.Id != 0)
				{
					var isEatenBetweenSnakes = false;
					if (other.CompareTag("AISnake") && CompareTag("AISnake"))
					{
						isEatenBetweenSnakes = true;
					}
					bodyBall.BaseSnake.SnakeEaten(bodyBall.Id, isEatenBetweenSnakes);
					otherBall.BaseSnake.AddBalls(1);
					// Score and vibration apply only when the player's head eats in
					// GameMode.Multiple; the message carries the increment 1, not the total.
					if (otherBall.CompareTag("Player") && GameManager.GetInstance().GameMode == GameMode.Multiple)
					{
						Utils.Vibrate();
						GameManager.score++;
						Scripts.Core.Message.MessageHandler.Instance.notify<int>(Scripts.Core.Message.Messages.SCORE_CHANGED, 1);
					}
					otherBall.BaseSnake.SmallAccelerate();
				}
				else if (bodyBall.Id == 0 && otherBall.Id != 0)
				{
				    // Same as above with the roles swapped: this ball is the head and the other
				    // ball is eaten.
				    var isEatenBetweenSnakes = false;
					if (other.CompareTag("AISnake") && CompareTag("AISnake"))
					{
						isEatenBetweenSnakes = true;
					}
		
					otherBall.BaseSnake.SnakeEaten(otherBall.Id, isEatenBetweenSnakes);
					bodyBall.BaseSnake.AddBalls(1);
					if (bodyBall.CompareTag("Player") && GameManager.GetInstance().GameMode == GameMode.Multiple)
					{
						Utils.Vibrate();
						GameManager.score++;
						Scripts.Core.Message.MessageHandler.Instance.notify<int>(Scripts.Core.Message.Messages.SCORE_CHANGED, 1);
					}
					bodyBall.BaseSnake.SmallAccelerate();
				}
			}
		}
	}
}
