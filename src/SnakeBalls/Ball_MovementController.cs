/*
 * Drives a ball's rigidbody by setting its velocity each step: touch input from a stick or swipe
 * sets the x axis, and a configured forward speed sets z. All tuning comes from the owning snake's
 * BallMovementManager. Setting Active enables the component; enabling makes the body dynamic and
 * resets the smoothing state, and disabling makes it kinematic with a trigger collider. OnDown
 * must be called when a touch starts, so that the drag origin and last command begin at the ball's
 * current x.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/Ball_MovementController")]
    public class Ball_MovementController : MonoBehaviour
    {
        public Ball ball;
        public SphereCollider sphereCollider;
        public Rigidbody thisRigidBody;
        #region Active
        /// <summary>
        /// Holds the most recently awakened controller, since every Awake overwrites it.
        /// </summary>
        private static Ball_MovementController instance = null;
        #endregion


        private bool active;
        /// <summary>
        /// Active is mirrored into enabled, which in turn runs OnEnable or OnDisable.
        /// </summary>
        public bool Active
        {
            get { return this.active; }
            set
            {
                this.active = value;
                if (this.active)
                    this.enabled = true;
                else
                    this.enabled = false;
            }
        }
        public Vector3 Position_Physical
        {
            get { return transform.position; }
            set { transform.position = value; }
        }
        public Vector3 Position_Visual
        {
            get { return transform.position; }
        }
        public float VerticalVelocity
        {
            get { return this.currentVerticalVelocity; }
        }

        #region Singleton
        public static Ball_MovementController Instance
        {
            get { return instance; }
        }
        #endregion Singleton


        void Awake()
        {
            Ball_MovementController.instance = this;
        }

        void OnDestroy()
        {
        }

        void OnEnable()
        {
            this.thisRigidBody.isKinematic = false;
            this.sphereCollider.isTrigger = false;

            // Starting the last command at the current x keeps the first horizontal step from
            // jumping.
            this.lastCommand_NextHorizontal = this.Position_Visual.x;
            this.currentVerticalSmoothVelocity = 0f;
            this.currentVerticalVelocity = 0f;
        }
        void OnDisable()
        {
            this.thisRigidBody.isKinematic = true;
            this.sphereCollider.isTrigger = true;
        }


        // Position & Rotation
        private static float dragStartHorizontalPosition = 0f;
        /// <summary>
        /// SmoothDamp keeps its running velocities in these fields between steps.
        /// </summary>
        private float currentHorizontalSmoothVelocity = 0f;
        private float currentVerticalSmoothVelocity = 0f;
        /// <summary>
        /// Horizontal position produced by the last smoothing step; max speed rectification
        /// compares it with the actual x to see how far the ball drifted.
        /// </summary>
        private float lastCommand_NextHorizontal = 0f;
        private float currentVerticalVelocity = 0f;

        public static float cannotTouchTime;

        void Update()
        {
            // Movement runs in Update only when physics is stepped manually and in FixedUpdate
            // otherwise, so exactly one of them moves the ball; inside FixedUpdate, Time.deltaTime
            // reports the fixed step.
            if (Physics.autoSimulation)
                return;

            if (this.active)
            {
                this.UpdateMovement(Time.deltaTime);
            }
        }
        void FixedUpdate()
        {
            if (!Physics.autoSimulation)
                return;

            if (this.active)
            {
                this.UpdateMovement(Time.deltaTime);
            }
        }

        bool moveLeft = true;
        const float Epsilon = 0.000001f;
        bool hasSetOrigin = false;
        private void UpdateMovement(float deltaTime)
        {
            // Before the game starts, the ball is held still and the player snake is still
            // updated, but no input is read.
            if (!GameManager.isGameStart) {
                this.thisRigidBody.velocity = Vector3.zero;

                if(SnakeManager.Instance.GetPlayerSnake() != null)
                    SnakeManager.Instance.GetPlayerSnake().UpdateSnake();
                return;
            }

            float horizontal = GameStick.Instance.Horizontal;

            #region Simulate Follow
            // Without the physical stick, the input is a screen-pixel offset, and this projects it
            // to a world offset at the main ball's depth; e.g. a 1080x1920 screen with a 60 degree
            // field of view and near plane 0.3 has a near view about 0.195 wide, so 540 pixels
            // gives 0.097 there and about 3.25 units at depth 10.
            if (!GameStick.Instance.usePhysical)
            {
                Camera cam = Camera.main;
                float xPercent = horizontal / Screen.width;
                float halfVerticalFov = cam.fieldOfView / 2f * Mathf.Deg2Rad;
                float viewHeight = Mathf.Tan(halfVerticalFov) * cam.nearClipPlane * 2;
                float viewWidth = Screen.width / (float)Screen.height * viewHeight;
                float xPixel = viewWidth * xPercent;
                float magnitude = Vector3.Dot((SnakeManager.Instance.GetPlayerSnake().MainBall.transform.position - cam.transform.position), cam.transform.forward);
                horizontal = (xPixel * magnitude) / cam.nearClipPlane;
            }
            #endregion

            Vector3 velocity = this.thisRigidBody.velocity;


            #region Swipe
            // Swipe mode sets the whole velocity from the swipe direction at full swipe speed and
            // skips all stick handling and smoothing.
            if (this.ball.BaseSnake.BallMovementManager.useSwipe)
            {
                velocity = GameSwipe.Instance.CurrentDirection * this.ball.BaseSnake.BallMovementManager.swipeVelocityMax;
                this.currentVerticalVelocity = velocity.z;
            }
            #endregion

            #region Normal
            else
            {
                if (GameStick.Instance.myTouchController.touched)
                {
                    Vector3 position = this.transform.position;
                    float currentHorizontalPosition = position.x;
                    float differenceFromLastCommanded = 0f;

                    #region Max Speed Rectification
                    // Shifts the drag origin by how far the ball moved away from its last command,
                    // so the target stays relative to the ball's real position; e.g. a ball at 0.8
                    // with a command of 1.0 moves the origin by -0.2.
                    if (this.ball.BaseSnake.BallMovementManager.maxSpeedRectification)
                    {
                        differenceFromLastCommanded = currentHorizontalPosition - this.lastCommand_NextHorizontal;
                        Ball_MovementController.dragStartHorizontalPosition += differenceFromLastCommanded;
                    }
                    #endregion

                    // The drag origin is static, so every controller shares the value OnDown last
                    // set.
                    float nextHorizontalPosition = Ball_MovementController.dragStartHorizontalPosition + horizontal * this.ball.BaseSnake.BallMovementManager.HorizontalCentimeterToWorldUnit;

                    #region Normal Stick
                    // In the simulated follow, horizontal is already in world units; normal stick
                    // control instead moves on from the current x at a speed that grows with stick
                    // deflection and is capped at full speed once the deflection reaches the
                    // configured amplitude.
                    if (!GameStick.Instance.usePhysical)
                    {
                        nextHorizontalPosition = Ball_MovementController.dragStartHorizontalPosition + horizontal;
                    }
                    else if (this.ball.BaseSnake.BallMovementManager.normalStickControl)
                    {
                        nextHorizontalPosition = currentHorizontalPosition + Mathf.Clamp(horizontal / this.ball.BaseSnake.BallMovementManager.normalStickHorizontalAmplitudeInCentimeter, -1, 1) * this.ball.BaseSnake.BallMovementManager.normalStickHorizontalSpeed * deltaTime;
                    }
                    #endregion

                    #region Amplitude Max
                    // use x as max amplitude if necessary
                    float rightX = this.ball.BaseSnake.BallMovementManager.horizontalRightAmplitudeMax;
                    float leftX = this.ball.BaseSnake.BallMovementManager.horizontalLeftAmplitudeMax;
                    float amplitudeMax = this.ball.BaseSnake.BallMovementManager.HorizontalAmplitudeMax;

                    // The side limit follows the input direction; with no input, the general
                    // maximum applies.
                    if (horizontal > 0)
                        amplitudeMax = rightX;
                    else if (horizontal < 0)
                        amplitudeMax = leftX;

                    float absNextHorizontalPosition = Mathf.Abs(nextHorizontalPosition);
                    // Both the target and the drag origin are pulled back by the overshoot, so
                    // further dragging that way starts from the edge; e.g. limit 3 and target 4.5
                    // give diff -1.5, a target of 3, and an origin shifted by -1.5.
                    if (absNextHorizontalPosition > amplitudeMax)
                    {
                        float diff = (amplitudeMax - absNextHorizontalPosition) * Mathf.Sign(nextHorizontalPosition);

                        nextHorizontalPosition += diff;
                        dragStartHorizontalPosition += diff;
                    }
                    #endregion

                    // The smoothed position is turned into the velocity that reaches it in one
                    // step; e.g. from x 0 to 0.1 over 0.02 s gives 5 units per second.
                    this.lastCommand_NextHorizontal = Mathf.SmoothDamp(currentHorizontalPosition, nextHorizontalPosition,
                        ref this.currentHorizontalSmoothVelocity, this.ball.BaseSnake.BallMovementManager.HorizontalSmoothTime,
                        float.PositiveInfinity, deltaTime);

                    velocity.x = (this.lastCommand_NextHorizontal - currentHorizontalPosition) / deltaTime;
                    if (this.ball.BaseSnake.BallMovementManager.limitHorizontalSpeed)
                    {
                        velocity.x = Mathf.Clamp(velocity.x, -this.ball.BaseSnake.BallMovementManager.HorizontalSpeedMax, this.ball.BaseSnake.BallMovementManager.HorizontalSpeedMax);
                    }
                }
                else
                {
                    // With no touch, the ball has no sideways motion.
                    velocity.x = 0;
                }

                float currentVerticalSpeed = this.thisRigidBody.velocity.z;
                #region Guide Line

                // With the skin camera, the ball is first centered at x 0. Whenever sideways input
                // is near zero, it then gets a speed linear in its x (3.86 at x 0), positive while
                // moveLeft is true, and the direction flips after it passes -0.1 or 0.9, so it
                // sweeps between them.
                if (GameManager.GetInstance().CurrentCameraType == CameraType.SKIN) {
                    if (!this.hasSetOrigin) {
                        SnakeManager.Instance.GetPlayerSnake().MainBall.transform.position = new Vector3(0, SnakeManager.Instance.GetPlayerSnake().MainBall.transform.position.y, SnakeManager.Instance.GetPlayerSnake().MainBall.transform.position.z);
                        this.hasSetOrigin = true;
                        velocity.x = 0;
                    }
                    if (velocity.x > -0.001f && velocity.x < 0.001f) {
                        if(SnakeManager.Instance.GetPlayerSnake().MainBall.transform.position.x <= 0.4f) {
                            velocity.x = SnakeManager.Instance.GetPlayerSnake().MainBall.transform.position.x * 2.86f + 3.86f;
                        } else {
                            velocity.x = SnakeManager.Instance.GetPlayerSnake().MainBall.transform.position.x * -2.86f + 6.14f;
                        }
                        if (this.moveLeft)
                            velocity.x *= 1;
                        else
                            velocity.x *= -1;
                    }
                    if (SnakeManager.Instance.GetPlayerSnake().MainBall.transform.position.x < -0.1f) {
                        this.moveLeft = true;
                    } else if (SnakeManager.Instance.GetPlayerSnake().MainBall.transform.position.x > 0.9f) {
                        this.moveLeft = false;
                    }

                }

                #endregion
                // Forward speed is doubled while SkinManager reports a speed-up.
                float currentVerticalCommand = SkinManager.Instance.IsSpeedUp ? this.ball.BaseSnake.BallMovementManager.VerticalSpeed * 2 : this.ball.BaseSnake.BallMovementManager.VerticalSpeed;

                if(!this.ball.BaseSnake.BallMovementManager.CanHit) {
                    #region Vertical To Horizontal
                    // When the snake cannot hit, sideways speed takes away from forward speed;
                    // e.g. weight 0.5 with |vx| at the threshold halves the command.
                    currentVerticalCommand *= 1 -
                        this.ball.BaseSnake.BallMovementManager.verticalToHorizontalWeight *
                        Mathf.Clamp01(Mathf.Abs(velocity.x / this.ball.BaseSnake.BallMovementManager.verticalToHorizontalTreshold));
                    #endregion

                    velocity.z = Mathf.SmoothDamp(currentVerticalSpeed, currentVerticalCommand,
                        ref this.currentVerticalSmoothVelocity, this.ball.BaseSnake.BallMovementManager.VerticalSmoothTime,
                        float.PositiveInfinity, deltaTime);
                    this.currentVerticalVelocity = velocity.z;
                }

                this.currentVerticalVelocity = currentVerticalCommand;
            }
            #endregion

            // The y velocity is zeroed every step, so the commanded motion stays in the x-z plane.
            this.thisRigidBody.velocity = new Vector3(velocity.x, 0, this.currentVerticalVelocity);
        }

        public void OnDown()
        {
            if (this.thisRigidBody == null)
                return;

            // A new touch makes the ball's current x the drag origin and restarts the vertical
            // smoothing.
            dragStartHorizontalPosition = transform.position.x;
            this.lastCommand_NextHorizontal = this.Position_Visual.x;
            this.currentVerticalSmoothVelocity = 0f;
            this.currentVerticalVelocity = 0f;
        }
    }
}
