/*
 * Places the camera each frame relative to the main ball, in one of two modes chosen by
 * GameManager's CurrentCameraType. In normal mode it keeps a fixed x, height and tilt and eases z
 * to stay behind the ball. In skin mode it trails the ball from the skin offset, but only once the
 * ball has moved far enough ahead. Start registers three message listeners and OnDestroy removes
 * them: one moves the camera to the skin pose, one pauses following, and one resumes it after a
 * delay. The _needFollow flag and GameManager's IsCameraNeedFollow carry that pause state.
 */
using UnityEngine;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/CameraFollowController")]
    public class CameraFollowController : MonoBehaviour
    {
        private Ball ball;
        public float normalCameraPosX;
        public float smoothTime = 0.5f;        //the closer this number is to zero, the faster they move to the same position. try 0.2-0.5
        private float currentVelocity;

        public bool XFollowSwitch = true;
        public float XFollowDis = 1.2f;
        public float normalCameraHeight = 12;
        public float reviewCameraHeight = 5;

        public Vector3 normalCameraEulerAngle = new Vector3(60, 0, 0);
        public Vector3 skinCameraEulerAngle = new Vector3(44, -68, -9);
        public Vector3 skinCameraInitPosition = new Vector3(8, 3.31f, -1);

        private float currentVelocity1;
        private float currentVelocity2;
        private float currentVelocity3;
        private float rotationVelocity;

        public float offset = -6;
        private float currentOffset;
        public Animator _cameraAnimator;
        private Vector3 initialPosition;

        private float _velocity;
        private float _velocity1;
        private float _velocity2;

        /// <summary>
        /// Cleared by HideBackgroundSkin and set again inside the delayed callback of
        /// ShowBackgroundSkin; only the SKIN case reads it.
        /// </summary>
        private bool _needFollow = true;

        private void Start()
        {
            currentVelocity = 0.0f;
            currentVelocity1 = 0.0f;
            currentVelocity2 = 0.0f;
            currentVelocity3 = 0.0f;

            // Every new camera starts in NORMAL mode, whatever mode an earlier camera left behind.
            GameManager.GetInstance().CurrentCameraType = CameraType.NORMAL;

            Scripts.Core.Message.MessageHandler.Instance.addListener(Scripts.Core.Message.Messages.START_CAMERA_ANIMATION, StartCameraAnimation);
            Scripts.Core.Message.MessageHandler.Instance.addListener(Scripts.Core.Message.Messages.SWITCH_SKIN, HideBackgroundSkin);
            Scripts.Core.Message.MessageHandler.Instance.addListener(Scripts.Core.Message.Messages.SHOW_SKIN, ShowBackgroundSkin);
        }

        private void OnDestroy()
        {
            Scripts.Core.Message.MessageHandler.Instance.removeListener(Scripts.Core.Message.Messages.START_CAMERA_ANIMATION, StartCameraAnimation);
            Scripts.Core.Message.MessageHandler.Instance.removeListener(Scripts.Core.Message.Messages.SWITCH_SKIN, HideBackgroundSkin);
            Scripts.Core.Message.MessageHandler.Instance.removeListener(Scripts.Core.Message.Messages.SHOW_SKIN, ShowBackgroundSkin);
        }

        void StartCameraAnimation(params object[] objs)
        {
            // Snaps straight to the skin pose with no easing; the SKIN case in UpdateFollow never
            // sets rotation, so this rotation holds there.
            this.transform.position = skinCameraInitPosition;
            this.transform.rotation = Quaternion.Euler(skinCameraEulerAngle);
        }

        private void Update()
        {
            // Exactly one of Update and FixedUpdate runs the follow step. When physics simulates
            // automatically the step runs in FixedUpdate, where Time.deltaTime gives the fixed
            // step.
            if (Physics.autoSimulation) return;

            if (GameManager.GetInstance().cameraGo)
                UpdateFollow(Time.deltaTime);
        }

        void FixedUpdate()
        {
            if (!Physics.autoSimulation) return;

            if (GameManager.GetInstance().cameraGo)
                UpdateFollow(Time.deltaTime);
        }

        void HideBackgroundSkin(params object[] objs)
        {
            // Stops SKIN-mode following right away, before the delayed resume in
            // ShowBackgroundSkin.
            _needFollow = false;
            GameManager.GetInstance().IsCameraNeedFollow = false;
            SkinManager.Instance.IsSpeedUp = true;
        }

        void ShowBackgroundSkin(params object[] objs)
        {
            DelayToInvoke.GetInstance().StopCoroutines();

            // After the delay the callback advances the skin index, spawns a new player snake and
            // turns following back on, undoing what HideBackgroundSkin set.
            DelayToInvoke.GetInstance().DelayToCall(() =>
            {
                SkinManager.Instance.CurrentSkin += 1;

                // The snake spawns at x 0 and y -0.2, at the main camera's current z.
                SnakeManager.Instance.CreatePlayerSnake(new Vector3(0, -0.2f, GameManager.GetInstance().mainCamera.transform.position.z), GameManager.GetInstance().InitBallsCount, true);

                _needFollow = true;

                GameManager.GetInstance().IsCameraNeedFollow = true;
                SkinManager.Instance.IsSpeedUp = false;
            }, 1);
        }

        void UpdateFollow(float deltaTime)
        {
            if (BallManager.Instance.MainBall != null)
            {
                switch (GameManager.GetInstance().CurrentCameraType)
                {
                    case CameraType.NORMAL:

                        Vector3 newPos;
                        // The lower review height is used only while reviewing and no beginner
                        // guide is running.
                        if (GameManager.GetInstance().InReview && !GameManager.GetInstance().beginnerGuideManager.IsGuiding)
                            newPos = new Vector3(normalCameraPosX, reviewCameraHeight, 0);
                        else
                            newPos = new Vector3(normalCameraPosX, normalCameraHeight, 0);

                        var ball_pos = BallManager.Instance.MainBall.movementController.Position_Visual;

                        var camera_position = this.transform.position;
                        // currentOffset starts at 0 and eases toward offset, so the camera slides
                        // back gradually instead of jumping. With offset -6 it settles at -6.
                        currentOffset = Mathf.SmoothDamp(currentOffset, offset, ref currentVelocity3, smoothTime, Mathf.Infinity, deltaTime);
                        // SmoothDamp follows the point the camera tracks, which is camera z minus
                        // the offset, toward the ball at half the smoothing time. The offset is
                        // then added back. With offset -6 and the ball at z 20, the camera settles
                        // at z 14, six units behind.
                        camera_position.z = Mathf.SmoothDamp(camera_position.z - currentOffset, ball_pos.z, ref currentVelocity, smoothTime * 0.5f, Mathf.Infinity, deltaTime) + currentOffset;
                        newPos.z = camera_position.z;

                        this.transform.position = newPos;
                        // Rotation is reset every step, which undoes the skin rotation set by
                        // StartCameraAnimation.
                        this.transform.localEulerAngles = normalCameraEulerAngle;
                        break;

                    case CameraType.SKIN:

                        var ball2_pos = BallManager.Instance.MainBall.movementController.Position_Visual;
                        if (_needFollow)
                        {
                            // The camera moves only once the ball is further ahead than
                            // |skinCameraInitPosition.z|, which is 1 by default. With the camera
                            // at z 0 and the ball at 1.5, it moves; at 0.8 it stays put.
                            if (ball2_pos.z - this.transform.position.z > Mathf.Abs(skinCameraInitPosition.z))
                            {
                                if (BallManager.Instance.MainBall == null) break;

                                var _ball_pos = BallManager.Instance.MainBall.movementController.Position_Visual;
                                // x is held at the skin x. y eases toward ball y plus 3.31 and z
                                // toward ball z minus 1, each with a 0.5 smoothing time and its
                                // own velocity field.
                                this.transform.position = new Vector3(skinCameraInitPosition.x, Mathf.SmoothDamp(this.transform.position.y, _ball_pos.y + skinCameraInitPosition.y, ref _velocity1, 0.5f, Mathf.Infinity, deltaTime),
                                                                                           Mathf.SmoothDamp(this.transform.position.z, _ball_pos.z + skinCameraInitPosition.z, ref _velocity2, 0.5f, Mathf.Infinity, deltaTime));
                            }
                        }

                        break;
                }
            }
        }
    }
}
