/*
 * Player-controlled snake built on BaseSnake. Start resets the trail points and ball list, picks
 * the selected skin and launches the snake; after that, while the game runs, LateUpdate calls
 * UpdateSnake, which records the head's path as a polyline of points and lays every following ball
 * along it at Spacing intervals. Hit removes the head ball: if balls remain, the next one becomes
 * head and the trail is cut to start at it; if none remain, the death flow stores deathPosition
 * and deathBlock, pauses the game and plays a death animation before the reborn window. OnContinue
 * relaunches the snake from deathPosition, which is also set when another snake kills this one.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using SnakeBalls.UI;
using UniUtilities;
using Scripts.Core.Message;
using Scripts.Core;
using UnityEngine.UI;
using DG.Tweening;
#endregion
namespace SnakeBalls {
    #region Classes
    [AddComponentMenu ("SnakeBalls/BallSnake")]
    public class BallSnake : BaseSnake {
        #region Fields
        public ESnakeOrientationMode snakeOrientationMode;
        public Block deathBlock;
        public bool useSmoothForHeadDirection = false;
        
        /// <summary>
        /// Where a relaunch starts: set when the last ball is lost or when another snake kills this
        /// one, and moved forward by the death animation's final Z offset.
        /// </summary>
        private Vector3 deathPosition;

        private const string SNAKEFURYFIRE_PREFAB_PATH = "Prefab/FireballMissileBlue";

        [SerializeField]
        public float trailResolution = 0.1f;
        public float headDirectionSmoothTime = 0.05f;
        /// <summary>
        /// Ball count passed to LaunchSnake both at start and on continue.
        /// </summary>
        public int initBallCount = 4;
        #endregion
        #region Properties

        /// <summary>
        /// The main ball's world z, so it is measured from z = 0 and reads 0 when there is no main
        /// ball.
        /// </summary>
        public float DistanceTraveled {
            get {
                if (MainBall == null) return 0f;
                else return MainBall.transform.position.z;
            }
        }
        #endregion
        #region Methods public
        /// <summary>
        /// Only the current head ball can hit.
        /// </summary>
        public bool CanHit(Ball ball) {
            if (ball != mainBall) {
                return false;
            }

            return true;
        }
        #endregion
        #region Methods private

        private void Start () {
            // Lists are recreated here so LaunchSnake starts from an empty trail and ball list.
            _isAISnake = false;
            InitSnakeFuryFire();

            points = new List<Vector3> ();
            balls = new List<Ball> ();
            _skinId = SkinManager.Instance.SelectedSkinId;
            MessageHandler.Instance.addListener(Messages.GAME_RESULT, OnResult);
            LaunchSnake(transform.position, initBallCount);
            
        }

        private void OnDestroy() {
            if (eye != null) {
                Destroy(eye.gameObject);
            }

            // Pairs with the GAME_RESULT listener added in Start.
            MessageHandler.Instance.removeListener(Messages.GAME_RESULT, OnResult);
        }

        private void OnResult(object[] args)
        {
            RefreshSnake();
        }

        /// <summary>
        /// Makes a bullet through the player snake every 0.2 s and never ends by itself; StopFire
        /// stops it by name, and stopping by name only affects a coroutine started with the same
        /// string name.
        /// </summary>
        IEnumerator Fire()
        {
            while (true)
            {
                SnakeManager.Instance.GetPlayerSnake().CreateBullet(1);
                yield return new WaitForSeconds(0.2f); 
            }
              
        }

        public void CutSnakeLength(object[] args)
        {
            // args[0] must hold a boxed int, the number of balls to cut.
            int cutLength = (int) args[0];
            SnakeEaten(cutLength, false);
        }
 
        /// <summary>
        /// Runs after the frame's Update calls, so the trail uses the head position for this frame.
        /// </summary>
        void LateUpdate () {
            if (GameManager.isGameStart) {
                UpdateSnake();
            }
            
        }

        public void UpdateSnake() {
            if (points.Count > 0) {
                // points[0] always follows the head; a new point is inserted behind it only after
                // the head has moved trailResolution away from points[1], otherwise the head point
                // just slides.
                points [0] = mainBall.movementController.Position_Visual;
                if (points.Count == 1) {
                    // A single point is duplicated so the placement loop has at least one segment.
                    points.Add (points [0]);
                } else if ((points [0] - points [1]).sqrMagnitude >= trailResolution * trailResolution) {
                    points.Insert (1, points [0]);
                }

                if (snakeOrientationMode == ESnakeOrientationMode.Up) {
                    transform.up = Vector3.up;
                } else {
                    // Horizontal heading from the rigidbody velocity with z taken from
                    // VerticalVelocity and y dropped; a zero vector falls back to world forward.
                    Vector3 velocity = mainBall.movementController.thisRigidBody.velocity;
                    velocity.z = mainBall.movementController.VerticalVelocity;
                    velocity.y = 0f;

                    Vector3 targetForward = (velocity != Vector3.zero) ? velocity : Vector3.forward;

                    if (useSmoothForHeadDirection) {
                        float currentAngle = Angle2DUtility.Angle(mainBall.transform.forward);
                        float targetAngle = Angle2DUtility.Angle(targetForward);

                        // currentHeadAngleVelocity carries the damping state between frames.
                        currentAngle = Mathf.SmoothDampAngle(currentAngle, targetAngle, ref currentHeadAngleVelocity, headDirectionSmoothTime);

                        mainBall.transform.forward = Angle2DUtility.VectorFromAngle(currentAngle);
                    } else {
                        mainBall.transform.up = targetForward;
                    }
                }

                // Walks the trail from the head and puts ball k at arc length k × Spacing;
                // remainingOffset carries the unused part of a step into the next segment. Example
                // with Spacing 1 and segments 0.6 and 1.5: nothing fits in the first, 0.4 is left
                // to go, so ball 1 lands 0.4 and ball 2 lands 1.4 into the second segment.
                int ballIndex = 1;
                float minimalOffset = Spacing;
                float remainingOffset = minimalOffset;
                int i = 0;
                for (; i < points.Count - 1; i++) {
                    if (ballIndex >= balls.Count) {
                        break;
                    }

                    Vector3 origin = points [i];
                    Vector3 destination = points [i + 1];
                    float remainingDistance = (destination - origin).magnitude;
                    // Zero-length segments are skipped without touching remainingOffset.
                    if (remainingDistance <= 0f) {
                        continue;
                    }

                    Vector3 direction = (destination - origin).normalized;
                    Vector3 ballPosition = origin;

                    int ballCount = balls.Count;
                    while (remainingOffset <= remainingDistance && ballIndex < ballCount) {
                        ballPosition += direction * remainingOffset;
                        remainingDistance -= remainingOffset;

                        Ball currentBall = balls [ballIndex];
                        currentBall.transform.position = ballPosition;

                        // Direction from the reference ball toward the previous ball: LookNextBall
                        // uses the ball just placed, FollowTangent the ball after it except for
                        // the last ball; a zero direction falls back to world up.
                        Vector3 upVector = Vector3.zero;
                        if (snakeOrientationMode == ESnakeOrientationMode.Up) {
                            upVector = Vector3.up;
                        } else if (snakeOrientationMode == ESnakeOrientationMode.LookNextBall
                                   || snakeOrientationMode == ESnakeOrientationMode.FollowTangent) {
                            Ball previousBall = balls[ballIndex - 1];
                            Ball nextBall = null;
                            switch (snakeOrientationMode) {
                                case ESnakeOrientationMode.LookNextBall :
                                    nextBall = currentBall;
                                break;
                                case ESnakeOrientationMode.FollowTangent :
                                    nextBall = ballIndex > ballCount - 2 ? currentBall : balls [ballIndex + 1];
                                break;
                            }

                            Vector3 directionToNextBall = previousBall.transform.position - nextBall.transform.position;
                            upVector = (directionToNextBall != Vector3.zero) ? directionToNextBall : Vector3.up;

                        }

                        // This sets the up axis of the snake's own transform, so only the value
                        // for the last placed ball remains.
                        transform.up = upVector;

                        ballIndex++;
                        remainingOffset = minimalOffset;
                    }

                    remainingOffset -= remainingDistance;
                }

                // Balls left over when the trail is shorter than they need are stacked on its last
                // point.
                Vector3 lastPosition = points [points.Count - 1];
                for (var k = ballIndex; k < balls.Count; k++) {
                    balls [k].transform.position = lastPosition;
                }

                // Keeps points up to the one where placement stopped and drops the rest; when the
                // loop ran through every segment nothing is removed.
                i++;
                if (i < points.Count) {
                    points.RemoveRange (i, points.Count - i);
                }
            }
            // Acceleration countdown runs on every UpdateSnake call, including the calls made from
            // Hit, and ends through AccelerateEnd at zero.
            if (this.IsAccelerate) {
                this._accelerateTime -= Time.deltaTime;
                if (this._accelerateTime <= 0) {
                    this.AccelerateEnd();
                }
            }
        
        } 

        public GameObject GetTextUI() {
            return this.textUI;
        }

        /// <summary>
        /// Takes a bullet from the factory, marks it alive and places it at the main ball.
        /// </summary>
        void CreateBullet(int ballValue) {
            BulletItem item = BulletFactory.Instance.CreateBullet();
            item.isAlive = true;
            item.transform.position = mainBall.transform.position;
            
        }
        
        public void OnContinue() {
            // deathPosition already includes the death animation's Z offset, so the snake restarts
            // where the dead ball ended up in z.
            LaunchSnake(deathPosition, initBallCount);
            if (GameManager.GetInstance().GameMode == GameMode.Multiple) {
                Accelerate();
            }
            
            // The block that killed the snake is killed too if its pool instance still exists.
            if (deathBlock != null && !deathBlock.PoolInstanceIsDestroyed) {
                deathBlock.Kill(null);
            }
            
            GameManager.GetInstance().IsJustReborn = false;
            GameManager.GetInstance().IsSnakeDead = false;
            
        }
        
        public void RemoveFromParent()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Does nothing without a player snake; otherwise renumbers the player snake's balls in
        /// list order and reapplies the skin with the ball total.
        /// </summary>
        public override void RefreshSnake() {
            if (SnakeManager.Instance.GetPlayerSnake() == null) {
                return;
            }

            for (var i = 0; i < SnakeManager.Instance.GetPlayerSnake().Balls.Count; i++) {
                SnakeManager.Instance.GetPlayerSnake().Balls[i].Id = i;
                SnakeManager.Instance.GetPlayerSnake().Balls[i].ChangeSkin(-1, Balls.Count);
            }
        }

        public override bool Hit (Ball ball, Block block, bool continueHit = false) {
            // Refused unless the head is hitting or continueHit is set, and also when no balls are
            // left.
            bool status = CanHit(ball) || continueHit;
            if (!status || balls.Count == 0) {
                return false;
            }

            // Brings ball positions up to date before the head is removed.
            UpdateSnake();

            Vector3 oldHeadPosition = new Vector3 ();
            if (balls.Count > 0) {
                oldHeadPosition = balls[0].movementController.Position_Visual;
                // The removed head replaces the ball argument, so the ball destroyed later is
                // always the old head.
                ball = balls[0];
                balls.RemoveAt (0);
            }

            // Stays true unless the death animation starts; that animation needs the last ball and
            // returns it to the pool itself in ShowRebornUI.
            bool causeCollisionEvents = true;
            if (balls.Count <= 0) {
                deathPosition = oldHeadPosition;
                
                deathBlock = block;

                Destroy(rankTextUI);
                Destroy(textUI);
                Destroy(nameTextUI);
                SoundManager.GetInstance().StopBgmAudio();
                SoundManager.GetInstance().PlayDeathAudio();
                StopFire();
                MessageHandler.Instance.notify<Block>(Messages.SNAKE_DIE, block);
                // During the guide, or when the snake is already marked dead, no animation starts
                // and the ball is destroyed at once.
                if (!GameManager.GetInstance().beginnerGuideManager.IsGuiding) {
                    if (!GameManager.GetInstance().IsSnakeDead) {
                        GameManager.GetInstance().IsSnakeDead = true;
                        causeCollisionEvents = false;
                        GameManager.PauseGame();
                        PlayDeathAnimation(ball);
                    }
                }
            } else {
                Vector3 nextHeadPos = balls [0].movementController.Position_Visual;

                // Unit vector from the new head back toward the old head. Points lying further
                // that way than the new head are dropped except the last of them, which index 0
                // then overwrites. Example: p0 and p1 ahead, p2 behind gives removeId 1, so only
                // p0 goes.
                Vector3 translation = (oldHeadPosition - nextHeadPos).normalized;
                int removeId = 0;
                for (int i = 0; i < points.Count; i++) {
                    if (Vector3.Dot(nextHeadPos - points[i], translation) >= 0) {
                        break;
                    } else {
                        removeId = i;
                    }
                }
                points.RemoveRange(0, removeId);

                // The new head keeps the old head's x and its own y and z, and its physical
                // position is moved to match.
                nextHeadPos.x = oldHeadPosition.x;
                balls[0].movementController.Position_Physical = nextHeadPos;
                points[0] = nextHeadPos;
                // Re-lays the followers behind the new head before the main ball reference is
                // updated.
                UpdateSnake();
                SetMainBall();
            }

            // Runs on both the death and the survive path.
            OnSnakeLengthChange();
            if (causeCollisionEvents) {
                ball.DestroyPoolInstance ();
            }
            
            return true;
        }

        void PlayDeathAnimation(Ball lastBall) {
            StartCoroutine(PlayDeathAnimationCoroutine(lastBall));
        }

        /// <summary>
        /// With movement and collider off, moves the ball along the Y and Z curves relative to
        /// deathPosition for deathAnimationTime, one step per frame.
        /// </summary>
        IEnumerator PlayDeathAnimationCoroutine(Ball lastBall) {
            lastBall.movementController.Active = false;
            lastBall.movementController.sphereCollider.enabled = false;

            float timer = 0f;
            while (timer < SnakeManager.Instance.deathAnimationTime) {
                float curveTime = timer / SnakeManager.Instance.deathAnimationTime;

                float deltaY = SnakeManager.Instance.deathAnimationYCurve.Evaluate(curveTime);
                float deltaZ = SnakeManager.Instance.deathAnimationZCurve.Evaluate(curveTime);

                Vector3 targetPosition = deathPosition + new Vector3(0f, deltaY, deltaZ);

                lastBall.transform.position = targetPosition;

                timer += Time.deltaTime;
                yield return null;
            }

            // Only the Z offset is carried into deathPosition; the Y offset is not.
            deathPosition += new Vector3(0f, 0f, SnakeManager.Instance.deathAnimationZCurve.Evaluate(1f));
            
            ShowRebornUI(lastBall);
        }

        private void ShowRebornUI(Ball lastBall) {
            Destroy(eye.gameObject);
            lastBall.DestroyPoolInstance();
            // The collider disabled for the animation is switched back on so the pooled instance
            // is reusable.
            lastBall.movementController.sphereCollider.enabled = true;

            if (GameManager.GetInstance().GameMode == GameMode.Single) {
                WindowManager.Instance.ShowGameRebornUI(GameRebornType.SINGLE_MODE);
            } else if (GameManager.GetInstance().GameMode == GameMode.Multiple) {
                WindowManager.Instance.ShowGameRebornUI(GameRebornType.MULTI_MODE);
            }
        }

        /// <summary>
        /// Keys act on the snake and game regardless of GameManager.isGameStart: Space adds 3
        /// balls, A hits the main ball with a null block, X calls RemoveBalls(0), O accelerates, S
        /// triggers bomb and magnet, D fires one bullet, C sends REWARD_AD_SUCCESS.
        /// </summary>
        void Update() {
            if (Input.GetKeyDown(KeyCode.Space)) {
                AddBalls(3);

            }

            if (Input.GetKeyDown(KeyCode.A)) {
                mainBall.Hit(null);
            }

            if (Input.GetKeyDown(KeyCode.X)) {
                RemoveBalls(0);
            }

            if (Input.GetKeyDown(KeyCode.O)) {
                Accelerate();
            }
            if (Input.GetKeyDown(KeyCode.S))
            {
                GameManager.GetInstance().BombBlockTriggered();
                GameManager.GetInstance().MagnetBlockTriggered();
            }
            if (Input.GetKeyDown(KeyCode.D)) {
                SnakeManager.Instance.GetPlayerSnake().CreateBullet(1);
            }

            if (Input.GetKeyDown(KeyCode.C)) {
                MessageHandler.Instance.notify(Messages.REWARD_AD_SUCCESS);
            }
            if (Input.GetKeyDown(KeyCode.B)) {
                // Runs the death steps without Hit: deathPosition and deathBlock stay unchanged,
                // and the reborn window, pause and dead flag apply only if the snake is not
                // already dead.
                Destroy(rankTextUI);
                Destroy(textUI);
                Destroy(nameTextUI);
                if (eye != null) Destroy(eye.gameObject);
                SoundManager.GetInstance().StopBgmAudio();
                SoundManager.GetInstance().PlayDeathAudio();
                if (!GameManager.GetInstance().IsSnakeDead) {
                    if (GameManager.GetInstance().GameMode == GameMode.Single) {
                        WindowManager.Instance.ShowGameRebornUI(GameRebornType.SINGLE_MODE);
                    } else if (GameManager.GetInstance().GameMode == GameMode.Multiple) {
                        WindowManager.Instance.ShowGameRebornUI(GameRebornType.MULTI_MODE);
                    }
                    GameManager.PauseGame();
                    GameManager.GetInstance().IsSnakeDead = true;
                }
                
            }
        }

        public void StopFire() {
          StopCoroutine("Fire");
        }

        public override void SnakeKilledByOtherSnake(BaseSnake otherSnake) {
        
            Destroy(rankTextUI);
            Destroy(textUI);
            Destroy(nameTextUI);
            Destroy(eye.gameObject);
            SoundManager.GetInstance().StopBgmAudio();
            SoundManager.GetInstance().PlayDeathAudio();
            if (!GameManager.GetInstance().IsSnakeDead) {
                if (GameManager.GetInstance().GameMode == GameMode.Single) {
                    WindowManager.Instance.ShowGameRebornUI(GameRebornType.SINGLE_MODE);
                } else if (GameManager.GetInstance().GameMode == GameMode.Multiple) {
                    WindowManager.Instance.ShowGameRebornUI(GameRebornType.MULTI_MODE);
                }
                GameManager.PauseGame();
                // The relaunch point becomes the killer's head position, and the killer loses its
                // balls only on this snake's first death.
                deathPosition = otherSnake.MainBall.aiMovementController.Position_Visual;
                GameManager.GetInstance().IsSnakeDead = true;
                otherSnake.ClearBalls();
            }
            
            // The other snake accelerates even when this snake was already marked dead.
            otherSnake.Accelerate();
        }
        #endregion
    }
    #endregion
}
