/*
 * Turns physics contacts on one block into hits. Only front-face contacts count, each hit lowers
 * the number in the block's blockValue text, and the block breaks when that number reaches zero or
 * when an invincible snake strikes it. UpdateCollisionImp picks the hitting ball, tells that
 * ball's snake's BallMovementManager, runs BrokenCube, and calls Ball.Hit only when the block was
 * not smashed outright. hitTime counts the hits on this block to space out hit effects and pick
 * the hit sound, and CubeBroken resets it.
 */
using UnityEngine;
using Scripts.Core.Message;
using Scripts.Utils;

namespace SnakeBalls
{
    /// <summary>
    /// This class is the trigger to check whether the cube is hit by snake ball.
    /// </summary>
    [AddComponentMenu("SnakeBalls/Block_Collider")]
    public class Block_Collider : MonoBehaviour
    {
        public Block block;
        public Vector3 hitFxPosition;
        public Vector3 brokenFxPosition;

        public Color fxColor;

        /// <summary>
        /// Counts hits since the last break; it drives the effect on every third hit and the sound
        /// index, which is capped at 10.
        /// </summary>
        private int hitTime = 0;
        private Vector3 normal;

        void OnCollisionEnter(Collision collision)
        {
            UpdateCollision(collision);
        }

        void OnTriggerEnter(Collider collider)
        {
        }

        void Awake()
        {
        }
        void Start()
        {
        }

        /// <summary>
        /// A stay counts too, so a ball pressing on the block lowers the count again on every
        /// physics step of contact.
        /// </summary>
        void OnCollisionStay(Collision collision)
        {
            UpdateCollision(collision);
        }

        private float MyABS(float n)
        {
            return n > 0 ? n : -n;
        }

        /// <summary>
        /// Perform checks on what side of the cube is colliding with player.
        /// If side of the cube is hit then the cube will take damage (depleting its value).
        /// </summary>
        /// <param name="collision"></param>
        void UpdateCollision(Collision collision)
        {
            UpdateCollisionImp(collision);
        }
        public void UpdateCollisionImp(Collision collision)
        {
            // Without a player snake nothing is handled, AI hits included, since the player's head
            // is the default ball.
            if (!SnakeManager.Instance.GetPlayerSnake())
            {
                return;
            }
            normal = collision.contacts[0].normal;
            // Only contacts with a positive z normal that outweighs x pass: normal (0.3, 0, 0.9)
            // counts, (0.8, 0, 0.6) is a side graze and (0, 0, -1) is the wrong face.
            if (normal.z <= 0 || MyABS(normal.x) >= MyABS(normal.z))
            {
                return;
            }
            Ball ball = null;
            // An AI snake ball hits as itself; any other collider is treated as the player's head
            // ball.
            if (collision.collider.CompareTag("AISnake"))
            {
                ball = collision.collider.GetComponent<Ball>();
            }
            else
            {
                ball = SnakeManager.Instance.GetPlayerSnake().MainBall;
            }
            if (ball.CanHit)
            {
                ball.BaseSnake.BallMovementManager.NotifyBallHitBlock(block);
                // Ball.Hit runs only when BrokenCube returns true, that is, when the block was
                // worn down rather than smashed by an invincible snake.
                if (BrokenCube(ball))
                {
                    ball.Hit(block);
                }
                MessageHandler.Instance.notify(Messages.COLLIDE_BLOCK);
            }
        }

        public bool BrokenCube(Ball ball)
        {
            block.PlayAnim();
            TextMesh text = block.blockValue;
            // The shown text is the live hit count, so it must hold an integer, because int.Parse
            // throws otherwise.
            int value = int.Parse(text.text);
            // An invincible non-bullet ball breaks the block at once and, in single mode, scores
            // the whole remaining value: a block showing 7 gives 7 points.
            if (ball && !ball.IsBullet && ball.BaseSnake.BallMovementManager.Invincible)//star snake
            {
                CubeBroken(ball);
                if (GameManager.GetInstance().GameMode == GameMode.Single)
                {
                    GameManager.score += value;
                    MessageHandler.Instance.notify(Messages.SCORE_CHANGED, value);
                }
                //remove block
                block.Kill(ball.BaseSnake);
                return false;
            }
            else
            {
                value--;
                if (!block.furyBlock)
                {
                    // Recoloring with the lowered value can move the texture slot down, for
                    // example 16 to 15 drops from slot 2 to slot 1; fury blocks keep their
                    // texture.
                    block.SetBlockColor(value, false, block._blockType);

                }
                text.text = value.ToString();
                if (GameManager.GetInstance().GameMode == GameMode.Single)
                {
                    GameManager.score += 1;
                    MessageHandler.Instance.notify(Messages.SCORE_CHANGED, 1);
                }
                if (value <= 0)
                {
                    CubeBroken(ball);
                    if (ball != null)
                    {
                        block.Kill(ball.BaseSnake);
                    }
                    else
                    {
                        block.Kill(null);
                    }
                }
                else
                {
                    // Hit effects play on hits 0, 3, 6 and so on; hitFxPosition is a block-local
                    // offset that is turned into world space.
                    if (hitTime % 3 == 0)
                    {
                        Vector3 hitFxPos = SnakeManager.Instance.GetPlayerSnake().MainBall.transform.position;
                        if (block.furyBlock)
                        {
                            BlockFxHitting hitting = BlockFxFactory1.Instance.CreateBlockFx();
                            hitting.DestroySelf();
                            
                            hitting.transform.position = block.transform.localToWorldMatrix.MultiplyPoint3x4(hitFxPosition);
                            hitting.PlayEffect();
                        }
                        else
                        {
                            BlockFxHitting hitting = BlockFxFactory.Instance.CreateBlockFx();
                            hitting.DestroySelf();
                            
                            hitting.transform.position = block.transform.localToWorldMatrix.MultiplyPoint3x4(hitFxPosition);
                            hitting.PlayEffect(fxColor);
                        }
                    }
                    if (ball == null || !ball.IsAISnake)
                    {
                        // The sound index grows with each hit and stops at 10, so a hitTime of 12
                        // still plays index 10.
                        SoundManager.GetInstance().PlayhitAudio(hitTime < 10 ? hitTime : 10);
                    }
                    hitTime++;
                }
            }
            return true;
        }

        private void CubeBroken(Ball ball)
        {
            // BREAKING_CUBE is sent with the block before the block is pooled and recycled.
            MessageHandler.Instance.notify(Messages.BREAKING_CUBE, block);
            BlockFxBroken brokenFx = block.furyBlock ? BlockFxFactory3.Instance.CreateBlockFx() : BlockFxFactory2.Instance.CreateBlockFx();
            brokenFx.transform.position = block.transform.localToWorldMatrix.MultiplyPoint3x4(brokenFxPosition);
            brokenFx.DestroySelf();
            if (block.furyBlock)
            {
                brokenFx.PlayEffect();
            }
            else
            {
                brokenFx.PlayEffect(fxColor);
            }
            if (ball != null && !ball.IsAISnake)
            {
                SoundManager.GetInstance().PlayhitAudio(hitTime < 10 ? hitTime : 10);
                Utils.Vibrate();
                SoundManager.GetInstance().PlayBrokenAudio();
            }
            // Resetting the count makes spacing and sound start again from 0 the next time this
            // collider is hit.
            hitTime = 0;
            block.DestroyPoolInstance();
            GameManager.GetInstance().RecycleCurrentBlock(block.BlockId);
        }
    }
}
