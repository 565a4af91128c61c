/*
 * Computes the snake's forward (vertical) speed and paces repeated hits on a block. The base speed
 * is chosen by ballSpeedMode from score earned outside fury, the player snake's distance or its
 * ball count, interpolated between verticalSpeed and verticalSpeedMax, then multiplied during
 * fury. NotifyBallHitBlock starts a hit, counts consecutive hits on one block and reads the pause
 * before the next hit from a curve. FixedUpdate counts that pause down and clears isHitting, and
 * while it runs VerticalSpeed is raised so the ball reaches the block in time. Score arrives
 * through the SCORE_CHANGED message, subscribed in Start only on a BallSnake object.
 */
#region Namespaces
using System;
using UnityEngine;
using Scripts.Core.Message;
#endregion
namespace SnakeBalls {
    #region Classes
    [AddComponentMenu ("SnakeBalls/BallMovementManager")]
    public class BallMovementManager : MonoBehaviour {
        #region Nested classes
        /// <summary>
        /// Ball-count range for the ByBallCount mode: at or below the min the speed is
        /// verticalSpeed, at or above the max it is verticalSpeedMax.
        /// </summary>
        [System.Serializable]
        public class SpeedByBallCountInfos {
            public int minSpeedBallCount = 0;
            public int maxSpeedBallCount = 100;
        }

        /// <summary>
        /// Distance range for the ByDistance mode, read the same way as the ball-count range.
        /// </summary>
        [System.Serializable]
        public class SpeedByBallDistanceInfos {
            public float minSpeedDistance = 0;
            public float maxSpeedDistance = 1000;
        }
        #endregion
        #region Fields

        [SerializeField]
        private bool invincible = false;
        public EBallSpeedMode ballSpeedMode = EBallSpeedMode.ByScore;
        public SpeedByBallCountInfos speedByBallCountInfos;
        public SpeedByBallDistanceInfos speedByBallDistanceInfos;
        /// <summary>
        /// ByScore mode: every this many score points adds one acceleration step.
        /// </summary>
        public int verticalSpeedAccelerationStepValue = 50;
        /// <summary>
        /// Number of steps needed to reach verticalSpeedMax; more steps keep the speed at the
        /// maximum.
        /// </summary>
        public int verticalSpeedAccelerationStepCount = 10;
        public float verticalSpeedMax = 15f;
        public float verticalSpeed = 5f;
        public float verticalSmoothTime = 0.15f;
        public bool normalStickControl = false;
        public bool useSwipe = false;
        public float horizontalCentimeterToWorldUnit = 5f;
        public bool limitHorizontalSpeed = true;
        public float horizontalSpeedMax = 5f;
        public float horizontalSmoothTime = 0.05f;
        public float horizontalAmplitudeMax = 5.275f;
        public float horizontalRightAmplitudeMax = 2.5f;
        public float horizontalLeftAmplitudeMax = 2.5f;
        public float verticalToHorizontalTreshold = 20f;
        public float verticalToHorizontalWeight = 1f;
        public bool maxSpeedRectification = true;

        public float normalStickHorizontalSpeed = 5f;
        public float normalStickHorizontalAmplitudeInCentimeter = 3f;

        public float swipeVelocityMax = 5f;
        public bool disableGameOverAtDeath = false;

        /// <summary>
        /// Both flags start true, so CanHit is false until the first FixedUpdate after the game
        /// starts, which finds no time left on the countdown and clears isHitting.
        /// </summary>
        private bool wasHittingLastFrame = true;
        private bool isHitting = true;
        public AnimationCurve delayBetweenHitByHitCountCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        /// <summary>
        /// Pause after the latest hit, read from the curve at the current hit count; Start reads it
        /// at count 0.
        /// </summary>
        private float currentDelayBetweenHits = 0f;
        private float currentBlockAnimationSpeed = 0f;
        public float minBlockHitAnimationSpeed = 1f;

        private float remainingTimeBeforeCanHitAgain = 0f;

        private Block currentHitBlock = null;
        private int currentBlockHitCount = 0;
        /// <summary>
        /// Kept between reads, so a frame where the ball is already at or above the block reuses
        /// the last computed value.
        /// </summary>
        private float currentMinSpeedForHit = 0f;

        /// <summary>
        /// Reset in Start and grown only by positive score changes outside fury, so points scored
        /// during fury never speed the snake up.
        /// </summary>
        private int scoreWithoutFury = 0;
        private bool listensToScore = false;
        #endregion
        #region Properties

        /// <summary>
        /// True while the flag is set or fury is running; the setter changes only the flag, so fury
        /// cannot be switched off through it.
        /// </summary>
        public bool Invincible {
            get {
                return invincible || FuryManager.Instance.FuryInProgress;
            }
            set {
                invincible = value;
            }
        }


        /// <summary>
        /// Base speed, times the fury multiplier, raised during a hit pause to the speed that
        /// covers the gap from the ball's top to the block in the pause. Example: block y 10, ball
        /// y 7, radius 0.5, pause 0.25 s gives 2.5 / 0.25 = 10, used if it exceeds the base speed.
        /// </summary>
        public float VerticalSpeed {
            get {
                float speed = ComputeCurrentBaseSpeed ();
                if (FuryManager.Instance.FuryInProgress) {
                    speed *= FuryManager.Instance.furySpeedMultiplicator;
                }

                Ball ball = BallManager.Instance.MainBall;
                Block hitBlock = CurrentHitBlock;
                if (wasHittingLastFrame && currentDelayBetweenHits > 0 && ball != null && hitBlock != null) {
                    float targetY = hitBlock.transform.position.y;
                    float minY = ball.transform.position.y + ball.Radius;
                    float heightToTravel = targetY - minY;

                    if (heightToTravel > 0) {
                        currentMinSpeedForHit = heightToTravel / currentDelayBetweenHits;
                    }

                    speed = Mathf.Max (currentMinSpeedForHit, speed);
                }

                return speed;
            }
        }

        /// <summary>
        /// Same base and fury speed as VerticalSpeed, without the raise applied during a hit pause.
        /// </summary>
        public float PureVerticalSpeed {
            get {
                float speed = ComputeCurrentBaseSpeed ();
                if (FuryManager.Instance.FuryInProgress) {
                    speed *= FuryManager.Instance.furySpeedMultiplicator;
                }

                return speed;
            }
        }

        /// <summary>
        /// First key of the hit curve divided by the current pause, so a shorter pause gives a
        /// faster block animation.
        /// </summary>
        public float BlockHitAnimationSpeed {
            get {
                return delayBetweenHitByHitCountCurve.keys [0].value / currentDelayBetweenHits;
            }
        }

        public float VerticalSmoothTime {
            get {
                return verticalSmoothTime;
            }
        }

        public float HorizontalCentimeterToWorldUnit {
            get {
                return horizontalCentimeterToWorldUnit;
            }
        }

        public float HorizontalSpeedMax {
            get {
                return horizontalSpeedMax;
            }
        }

        public float HorizontalSmoothTime {
            get {
                return horizontalSmoothTime;
            }
        }

        public float HorizontalAmplitudeMax {
            get {
                return horizontalAmplitudeMax;
            }
        }

        public bool CanHit {
            get {
                return !isHitting;
            }
        }

        /// <summary>
        /// Reads as null once the block's pool instance is destroyed. The setter moves the destroy
        /// subscription from the old block to the new one, so only the current block can clear the
        /// field.
        /// </summary>
        private Block CurrentHitBlock {
            get {
                if (currentHitBlock != null && currentHitBlock.PoolInstanceIsDestroyed) {
                    return null;
                } else {
                    return currentHitBlock;
                }   
            }
            set {
                if (currentHitBlock != value) {
                    if (currentHitBlock != null) {
                        currentHitBlock.onDestroyPoolInstance -= OnDestroyCurrentHitBlock;
                    }

                    currentHitBlock = value;
                    
                    if (currentHitBlock != null) {
                        currentHitBlock.onDestroyPoolInstance += OnDestroyCurrentHitBlock;
                    }
                }
            }
        }
        #endregion

        #region Methods public
        /// <summary>
        /// A different block resets the count, so a run of hits counts only consecutive hits on one
        /// block; the pause read from the curve also restarts the countdown in FixedUpdate.
        /// </summary>
        public void NotifyBallHitBlock(Block block) {
            isHitting = true;

            if (CurrentHitBlock != block) {
                CurrentHitBlock = block;
                currentBlockHitCount = 0;
            }

            currentBlockHitCount++;
            UpdateDelayBetweenHits();
            remainingTimeBeforeCanHitAgain = currentDelayBetweenHits;
        }

        private void UpdateDelayBetweenHits() {
            currentDelayBetweenHits = delayBetweenHitByHitCountCurve.Evaluate(currentBlockHitCount);
        }
        #endregion
        #region Methods public

        public float GetInitialSpeed() {
            return this.verticalSpeed;
        }

        public void SetInitialSpeed(float speed) {
            this.verticalSpeed = speed;
        }

        public void SetMaxSpeed(float speed) {
            this.verticalSpeedMax = speed;
        }

        public int GetAccelerationStepValue() {
            return this.verticalSpeedAccelerationStepValue;
        }

        public void SetAccelerationStepValue(int stepValue) {
            this.verticalSpeedAccelerationStepValue = stepValue;
        }

        public int GetAccelerationStepCount() {
            return this.verticalSpeedAccelerationStepCount;
        }

        public void SetAccelerationStepCount(int stepCount) {
            // The log line is printed on every call.
            Debug.Log("BallMovementManager : SetAccelerationStepCount : stepCount = " + stepCount);
            this.verticalSpeedAccelerationStepCount = stepCount;
        }

        public float GetSnakeControlSpeed() {
            return this.horizontalCentimeterToWorldUnit;
        }

        public void SetSnakeControlSpeed(float speed) {
            Debug.Log("BallMovementManager : SetSnakeControlSpeed : speed = " + speed);
            this.horizontalCentimeterToWorldUnit = speed;
        }

        void Start() {
            scoreWithoutFury = 0;

            UpdateDelayBetweenHits();

            // Only the player snake's speed follows the round's score.
            listensToScore = GetComponent<BallSnake>() != null;
            // The listener is removed in OnDestroy under the same flag, so subscription and
            // removal stay paired.
            if (listensToScore) {
                MessageHandler.Instance.addListener(Messages.SCORE_CHANGED, OnScoreChanged);
            }
        }

        void OnDestroy() {
            if (listensToScore) {
                MessageHandler.Instance.removeListener(Messages.SCORE_CHANGED, OnScoreChanged);
            }
        }

        private void OnScoreChanged(params object[] args) {
            // args[0] is the change; score resets send 0 or less and are not counted.
            int delta = (int)args[0];
            if (delta > 0) {
                OnAddScore(delta);
            }
        }

        /// <summary>
        /// In FixedUpdate Time.deltaTime equals the fixed timestep, so the pause is counted in
        /// physics steps.
        /// </summary>
        void FixedUpdate() {
            if (!GameManager.isGameStart) return;

            if (isHitting) {
                // Set before the countdown, so the frame in which the pause ends still counts as
                // hitting for VerticalSpeed.
                wasHittingLastFrame = true;
                remainingTimeBeforeCanHitAgain -= Time.deltaTime;
                
                if (remainingTimeBeforeCanHitAgain <= 0f) {
                    remainingTimeBeforeCanHitAgain = 0f;
                    isHitting = false;
                }
            }
            else {
                wasHittingLastFrame = false;
            }
        }

        private void OnAddScore(int value) {
            if (!FuryManager.Instance.FuryInProgress) {
                scoreWithoutFury += value;
            }
        }

        /// <summary>
        /// Clears the field directly rather than through the property, since the block is already
        /// going away.
        /// </summary>
        void OnDestroyCurrentHitBlock() {
            if (currentHitBlock != null) {
                currentHitBlock.onDestroyPoolInstance -= OnDestroyCurrentHitBlock;
                currentHitBlock = null;
            }
        }

        /// <summary>
        /// A mode outside the three handled cases falls back to the score rule.
        /// </summary>
        private float ComputeCurrentBaseSpeed() {
            switch (this.ballSpeedMode) {
                case EBallSpeedMode.ByScore :
                    return ComputeSpeed_ByScore();
                case EBallSpeedMode.ByDistance :
                    return ComputeSpeed_ByDistance();
                case EBallSpeedMode.ByBallCount :
                    return ComputeSpeed_ByBallCount();
            }

            return ComputeSpeed_ByScore();
        }

        /// <summary>
        /// Integer division drops partial steps, and Mathf.Lerp clamps t to 0–1. Example with
        /// defaults 5 and 15, step 50, 10 steps: score 230 gives 4 steps, t 0.4, speed 9; score 600
        /// gives t 1.2, clamped to 15.
        /// </summary>
        private float ComputeSpeed_ByScore() {
            int actualScore = scoreWithoutFury;
            int stepValue =  this.verticalSpeedAccelerationStepValue;
            int stepCount = actualScore /stepValue;

            float t = (float)stepCount / this.verticalSpeedAccelerationStepCount;
            
            return Mathf.Lerp (this.verticalSpeed, this.verticalSpeedMax, t);
        }

        /// <summary>
        /// Example with defaults: distance 250 in the 0–1000 range gives t 0.25 and speed 5 + 10 ×
        /// 0.25 = 7.5.
        /// </summary>
        private float ComputeSpeed_ByDistance() {
            float playerDistance = SnakeManager.Instance.GetPlayerSnake().DistanceTraveled;
            float t = Mathf.Clamp01 (Mathf.InverseLerp (speedByBallDistanceInfos.minSpeedDistance, speedByBallDistanceInfos.maxSpeedDistance, playerDistance));
            return Mathf.Lerp (this.verticalSpeed, this.verticalSpeedMax, t);

        }

        /// <summary>
        /// Example with defaults: 30 balls in the 0–100 range gives t 0.3 and speed 8.
        /// </summary>
        private float ComputeSpeed_ByBallCount() {
            int ballCount = SnakeManager.Instance.GetPlayerSnake().BallCount;

            float t = Mathf.Clamp01 (Mathf.InverseLerp (speedByBallCountInfos.minSpeedBallCount, speedByBallCountInfos.maxSpeedBallCount, ballCount));
            return Mathf.Lerp (this.verticalSpeed, this.verticalSpeedMax, t);
        }
        #endregion
    }
    #endregion
}
