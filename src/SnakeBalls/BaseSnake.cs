using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Scripts.Core.Message;
using Scripts.Utils;

namespace SnakeBalls
{
    /// <summary>
    /// Class for controlling snake movement and preventing collisions with self.
    /// </summary>
    [AddComponentMenu("SnakeBalls/BallSnake")]
    public class BaseSnake : MonoBehaviour
    {
        /// <summary>
        /// Event that will trigger code when the snake length increases or decreases.
        /// Source: https://msdn.microsoft.com/en-us/library/17sde2xt(v=vs.120).aspx
        /// </summary>
        public static Action onSnakeLengthChange = null;

        /// <summary>
        /// The starting ball count the snake will have when the level starts.
        /// </summary>
        [SerializeField]
        protected int startBallCount = 5;

        /// <summary>
        /// The distance that each ball can be apart from their neighbors.
        /// </summary>
        public float spacing = 0.25f;

        /// <summary>
        /// Scale of the spacing.
        /// </summary>
        public float spacingScale = 1f;

        /// <summary>
        /// The scale of the head ball when spawned - allows emphasis on head ball.
        /// </summary>
        public float headScale = 1.1f;

        /// <summary>
        /// The list of points that history will be recorded at.
        /// </summary>
        protected List<Vector3> points = new List<Vector3>();

        /// <summary>
        /// The list of actual balls that are a part of the snake.
        /// </summary>
        protected List<Ball> balls = new List<Ball>();

        /// <summary>
        /// The head ball of the snake; it indicates
        /// the distance the player has traveled.
        /// </summary>
        protected Ball mainBall = null;

        /// <summary>
        /// The current rotation speed of the head.
        /// </summary>
        protected float currentHeadAngleVelocity = 0f;

        /// <summary>
        /// The starting position of the snake.
        /// </summary>
        public Transform StartPos;

        protected bool _isAISnake = false;
        protected bool _isMagnetic = false;
        private int _snakeId = 0;

        public int SnakeId
        {
            get { return _snakeId; }
            set { _snakeId = value; }
        }

        protected int _skinId = 0;

        public bool IsMagnetic
        {
            get { return _isMagnetic; }
            set { _isMagnetic = value; }
        }

        /// <summary>
        /// The balls that are a part of the snake.
        /// </summary>
        public List<Ball> Balls
        {
            get { return balls; }
        }

        /// <summary>
        /// The number of balls in the snake.
        /// </summary>
        public int BallCount
        {
            get { return balls.Count; }
        }

        /// <summary>
        /// The head ball of the snake.
        /// </summary>
        public Ball MainBall
        {
            get { return mainBall; }
        }

        public int StartBallCount
        {
            get { return startBallCount; }
            set { startBallCount = value; }
        }

        /// <summary>
        /// The distance the snake has traveled along the track.
        /// </summary>
        public float DistanceTraveled
        {
            get
            {
                if (MainBall == null)
                {
                    return 0f;
                }
                return MainBall.transform.position.z;
            }
        }

        /// <summary>
        /// The spacing between balls with the spacing scale applied.
        /// </summary>
        protected float Spacing
        {
            get { return spacing * spacingScale; }
        }

        private int _rank = 20;

        public bool showHeadUIOnStart = true;

        #region Accelerate

        protected float _accelerateTime;

        /// <summary>
        /// is accelerating?
        /// </summary>
        public bool IsAccelerate = false;

        /// <summary>
        /// BMM for fake snake to determine whether it can change lane
        /// </summary>
        public BallMovementManager BallMovementManager;

        #endregion

        #region Head Text - Snake ball count text

        private const string SNAKEHEADNUM_PREFAB_PATH = "Prefab/SnakeHeadText2";
        private const string SNAKE_EYE_PREFAB_PATH = "Prefab/NewScene/SnakeEye";

        public GameObject textUI;
        public GameObject eye;

        private TextMesh HeadText;
        #endregion

        #region Snake Rank 
        private const string SNAKERANK_PREFAB_PATH = "Prefab/SnakeRank";
        public GameObject rankTextUI;

        private TextMesh rankText;

        private const string SNAKENAME_PATH = "Prefab/SnakeName";
        protected GameObject nameTextUI;

        private TextMesh nameText;

        #endregion

        #region FuryFire
        private const string SNAKEFURYFIRE_PREFAB_PATH = "Prefab/FireballMissileBlue";
        public GameObject furySnakeParticle;
        #endregion

        public int GetRank()
        {
            return _rank;
        }

        public void SetRank(int rank)
        {
            // Equal ranks return early so the text is not rebuilt every frame.
            if (rank == _rank)
            {
                return;
            }

            _rank = rank;

            if (rankText != null)
            {
                // Every rank gets the "th" suffix, e.g. 1 gives "1th".
                rankText.text = string.Format("{0}th", rank);
            }
        }

        int _playerBallsCount = 10; // snake ball count - first created snake

        #region Manage Balls

        /// <summary>
        /// Add balls to the back of the snake.
        /// </summary>
        /// <param name="ballValue"></param>
        public void AddBalls(int ballValue)
        {
            CreateBalls(ballValue);
            OnSnakeLengthChange();
        }

        /// <summary>
        /// Remove x number of balls from the back of the snake.
        /// </summary>
        /// <param name="ballCount"></param>
        public void RemoveBalls(int ballCount, bool isAISnakeEatEachOther = false)
        {
            // Zero or negative counts do nothing, so no food, pool release or length event
            // happens.
            if (ballCount <= 0)
            {
                return;
            }
            // firstRemoved is the index of the first ball removed; removing 3 from 10 balls gives
            // firstRemoved 7, so indices 7 to 9 go.
            int firstRemoved = balls.Count - ballCount;
            // When AI snakes eat each other no food is spawned; RemoveSnake also takes this path,
            // so a destroyed snake leaves no food.
            if (!isAISnakeEatEachOther)
            {
                // Food starts at firstRemoved + 1, so the first removed ball drops none; removing 3
                // from 10 spawns food only at indices 8 and 9.
                for (int i = firstRemoved + 1; i < balls.Count; i++)
                {
                    GameManager.GetInstance().CreateFood(1, balls[i].transform.position, 1, _skinId, false, i, balls.Count);
                }
            }
            // Walking from the back keeps lower indices valid while entries are removed; if
            // ballCount exceeds the count, firstRemoved goes negative and the loop simply stops at
            // index 0.
            for (int i = balls.Count - 1; i >= firstRemoved; i--)
            {
                balls[i].DestroyPoolInstance();
                balls.Remove(balls[i]);
            }

            // Fires the static event, updates the head number and re-runs RefreshSnake after the
            // list has shrunk.
            OnSnakeLengthChange();
        }
        #endregion

        /// <summary>
        /// Check if the snake is vulnerable to damage by a certain ball.
        /// </summary>
        /// <param name="ball"></param>
        /// <returns></returns>
        public bool CanHit(Ball ball)
        {
            if (ball == mainBall)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #region MonoBehavior
        // Use this for initialization
        void Start()
        {
        }

        void OnDestroy()
        {
            if (eye != null)
            {
                Destroy(eye.gameObject);
            }
        }

        IEnumerator Fire()
        {
            while (true)
            {
                yield return new WaitForSeconds(0.2f);
            }
        }

        /// <summary>
        /// Method that launches and initializes the ball snake from a position
        /// along the track.
        /// </summary>
        /// <param name="position"></param>
        public void LaunchSnake(Vector3 position, int initBalls)
        {
            // The path history is emptied before the balls are rebuilt, and the first point is
            // added only after SetMainBall has placed the head.
            points.Clear();

            // Balls must exist before SetMainBall, which reads balls[0]; launching with zero balls
            // fails there.
            InitBalls(initBalls);

            InitSnakeHeadUIText();

            if (GameManager.GetInstance().GameMode == GameMode.Multiple)
            {
                InitSnakeRank();
                InitSnakeName();
            }
            // The fire particle is created before SetMainBall so SetUITextInMainBall can parent it
            // to the head.
            InitSnakeFuryFire();
            SetMainBall();
            // Player and AI balls use different movement controllers; only the one matching
            // _isAISnake is driven.
            if (!_isAISnake)
            {
                mainBall.movementController.Position_Physical = position;
                points.Add(mainBall.movementController.Position_Visual);
            }
            else
            {
                mainBall.aiMovementController.Position_Physical = position;
                points.Add(mainBall.aiMovementController.Position_Visual);
            }
            currentHeadAngleVelocity = 0f;
            MessageHandler.Instance.notify(Messages.CREATE_SNAKE);
            // One second after launch, Fire restarts only when the game manager reports InReview;
            // stopping first avoids two copies running.
            DelayToInvoke.GetInstance().DelayToCall(delegate
            {
                if (GameManager.GetInstance() && GameManager.GetInstance().InReview)
                {
                    StopCoroutine("Fire");
                    StartCoroutine("Fire");
                }
            }, 1f);
        }

        /// <summary>
        /// Each label object is built once and reused on later launches; only its visibility and
        /// text are reset.
        /// </summary>
        protected void InitSnakeHeadUIText()
        {
            if (textUI == null)
            {
                textUI = new GameObject();

                GameObject snakeTxt = Instantiate(Resources.Load(SNAKEHEADNUM_PREFAB_PATH) as GameObject, Vector3.zero, Quaternion.identity);
                snakeTxt.transform.SetParent(textUI.transform);
                HeadText = textUI.GetComponentInChildren<TextMesh>();
                if (GameManager.GetInstance().SceneMode == SceneMode.DARK)
                {
                    this.HeadText.color = new Color32(162, 56, 5, 255);
                }
                else if (GameManager.GetInstance().SceneMode == SceneMode.LIGHT)
                {
                    HeadText.color = new Color(0.141f, 0.408f, 0.506f);
                }
            }
            if (eye == null)
            {
                eye = Instantiate(Resources.Load(SNAKE_EYE_PREFAB_PATH) as GameObject, Vector3.zero, Quaternion.identity);
            }

            // The head count is shown only with the normal camera and when showHeadUIOnStart is
            // set.
            if (GameManager.GetInstance().CurrentCameraType == CameraType.NORMAL && showHeadUIOnStart)
            {
                this.textUI.gameObject.SetActive(true);
            }
            else
            {
                this.textUI.gameObject.SetActive(false);
            }
            // The head number shows BallCount - 1, so a five-ball snake displays 4.
            HeadText.text = (BallCount - 1).ToString();
        }

        protected void InitSnakeRank()
        {
            if (rankTextUI == null)
            {
                rankTextUI = new GameObject();

                GameObject snakeRankTxt = Instantiate(Resources.Load(SNAKERANK_PREFAB_PATH) as GameObject, Vector3.zero, Quaternion.identity);
                snakeRankTxt.transform.SetParent(rankTextUI.transform);
                rankText = rankTextUI.GetComponentInChildren<TextMesh>();
            }
            if (GameManager.GetInstance().CurrentCameraType == CameraType.NORMAL)
            {
                this.rankTextUI.gameObject.SetActive(true);
            }
            else
            {
                this.rankTextUI.gameObject.SetActive(false);
            }
            // The label and _rank go back to the starting rank together.
            rankText.text = "20th";
            _rank = 20;
        }

        private void InitSnakeName()
        {
            if (nameTextUI == null)
            {
                nameTextUI = new GameObject();

                GameObject snakeNameTxt = Instantiate(Resources.Load(SNAKENAME_PATH) as GameObject, Vector3.zero, Quaternion.identity);
                snakeNameTxt.transform.SetParent(nameTextUI.transform);
                nameText = nameTextUI.GetComponentInChildren<TextMesh>();
            }
            if (GameManager.GetInstance().CurrentCameraType == CameraType.NORMAL)
            {
                this.nameTextUI.gameObject.SetActive(true);
            }
            else
            {
                this.nameTextUI.gameObject.SetActive(false);
            }

            // AI snakes get a random name each launch; the player snake uses the stored nickname.
            if (_isAISnake)
            {
                nameText.text = NameManager.Instance.GetRandomName();
            }
            else
            {
                nameText.text = GameManager.GetInstance().NickName;
            }
        }

        protected void InitSnakeFuryFire()
        {
            if (furySnakeParticle == null)
            {
                furySnakeParticle = new GameObject();
                GameObject snakeFuryFire = Instantiate(Resources.Load(SNAKEFURYFIRE_PREFAB_PATH) as GameObject, new Vector3(0, 0, 0), Quaternion.identity);
                snakeFuryFire.transform.parent = furySnakeParticle.transform;
                furySnakeParticle.transform.localScale = new Vector3(1, 1, 1);
            }
            // The fury effect always starts hidden; fury code elsewhere turns it on.
            furySnakeParticle.SetActive(false);
        }

        private void SetUITextInMainBall(GameObject mainBall)
        {
            if (mainBall)
            {
                textUI.transform.parent = mainBall.transform;
                textUI.transform.localPosition = new Vector3(0, 0.5f, 1);
                if (furySnakeParticle)
                {
                    furySnakeParticle.transform.parent = mainBall.transform;
                    furySnakeParticle.transform.localPosition = new Vector3(0f, 0f, 0.5f);
                }
            }
        }

        private void SetRankTextInMainBall(GameObject mainBall)
        {
            if (mainBall)
            {
                rankTextUI.transform.parent = mainBall.transform;
                rankTextUI.transform.localPosition = new Vector3(0, 3.8f, 1.8f);
            }
        }
        private void SetNameTextInMainBall(GameObject mainBall)
        {
            if (mainBall)
            {
                nameTextUI.transform.parent = mainBall.transform;
                nameTextUI.transform.localPosition = new Vector3(0, 2.2f, 1.3f);
            }
        }

        /// <summary>
        /// The main ball is always the first ball (the head) of the snake.
        /// This ball is reference for player distance traveled (highscore).
        /// </summary>
        protected void SetMainBall()
        {
            // The head is always index 0; CreateBall puts new balls at the end, so the head never
            // changes while balls are added.
            mainBall = balls[0];
            // The scale is multiplied, so calling this twice on the same ball grows it twice.
            mainBall.transform.localScale *= headScale;
            // Labels are attached to the head only under the normal camera; otherwise they stay
            // unparented and hidden.
            if (GameManager.GetInstance().CurrentCameraType == CameraType.NORMAL)
            {
                SetUITextInMainBall(mainBall.gameObject);
                if (GameManager.GetInstance().GameMode == GameMode.Multiple)
                {
                    SetRankTextInMainBall(mainBall.gameObject);
                    SetNameTextInMainBall(mainBall.gameObject);
                }
            }
            // The eye is reparented on every call so it follows the current head.
            eye.transform.parent = mainBall.transform;
            eye.transform.localPosition = Vector3.zero;
            // Only the head's controller is active; the other balls were made inactive in
            // CreateBall and follow the head.
            if (_isAISnake)
            {
                mainBall.aiMovementController.aiSnake = this;
                mainBall.aiMovementController.Active = true;
            }
            else
            {
                BallManager.Instance.SetMainBall(mainBall);
                mainBall.movementController.Active = true;
            }
        }

        /// <summary>
        /// Destroy the balls in the snake.
        /// </summary>
        public void ClearBalls()
        {
            // Only the player snake unregisters from BallManager and parks its eye far below the
            // track, since the eye is not pooled with the balls.
            if (!_isAISnake)
            {
                // remove main ball from BallManager
                BallManager.Instance.SetMainBall(null);
                if (eye != null)
                {
                    eye.transform.parent = this.transform;
                    eye.transform.localPosition = new Vector3(0, -10000, 0);// move it far away
                }
            }
            foreach (Ball ball in balls)
            {
                ball.DestroyPoolInstance();
            }

            balls.Clear();
        }

        /// <summary>
        /// Method used to initialize the snake using the balls that were created.
        /// </summary>
        protected void InitBalls(int initBalls)
        {
            // Only the player snake clears its old balls before creating new ones; AI snakes keep
            // any they already have.
            if (!_isAISnake)
            {
                ClearBalls();
            }
            CreateBalls(initBalls);

            RefreshSnake();
        }

        /// <summary>
        /// Create multiple balls at once.
        /// </summary>
        private void CreateBalls(int ballCount)
        {
            for (int i = 0; i < ballCount; ++i)
            {
                // The current count is passed as the value, so balls are numbered 0, 1, 2... in
                // creation order.
                CreateBall(balls.Count);
            }
        }

        /// <summary>
        /// Create a ball as a part of the snake.
        /// </summary>
        private void CreateBall(int ballValue)
        {
            Ball ball = null;
            if (!_isAISnake)
            {
                ball = BallFactory.Instance.CreateBall();
            }
            else
            {
                ball = AIBallFactory.Instance.CreateBall();
            }
            // Id is read before Add, so it equals the ball's index in the list.
            ball.Id = BallCount;
            ball.Value = ballValue;
            ball.BaseSnake = this;

            // set active to false because they are part of the snake.
            if (!_isAISnake)
            {
                ball.movementController.Active = false;
            }
            else
            {
                ball.aiMovementController.Active = false;
            }
            balls.Add(ball);
            // Moving each new ball to the first sibling puts the newest ball first in its parent's
            // order.
            ball.transform.SetAsFirstSibling();
        }

        private void CreateBullet(int ballValue)
        {
            BulletItem bullet = BulletFactory.Instance.CreateBullet();
            bullet.isAlive = true;
            bullet.transform.position = mainBall.transform.position;
        }

        /// <summary>
        /// Method that triggers when this ball snake hits a block.
        /// </summary>
        /// <param name="ball"></param>
        /// <param name="block"></param>
        public virtual bool Hit(Ball ball, Block block, bool continueHit = false)
        {
            return false;
        }

        /// <summary>
        /// Method that will destroy this snake.
        /// </summary>
        public void RemoveSnake()
        {
            // Passing true removes every ball without spawning food before the object is
            // destroyed.
            RemoveBalls(balls.Count, true);
            Destroy(gameObject);
        }
        #endregion

        #region Behavior Methods

        /// <summary>
        /// Refresh the snake's trajectory/path.
        /// This should be called whenever the number of balls change since some don't
        /// experience the exact same path (due to timing issue).
        /// </summary>
        public virtual void RefreshSnake()
        {
        }

        protected void OnSnakeLengthChange()
        {
            if (onSnakeLengthChange != null)
            {
                onSnakeLengthChange();
            }
            if (HeadText != null)
            {
                // Same BallCount - 1 rule as InitSnakeHeadUIText, so the label stays consistent
                // after growth or loss.
                HeadText.text = (BallCount - 1).ToString();
            }
            RefreshSnake();
        }
        #endregion

        // Update is called once per update cycle
        void Update()
        {
        }

        /// <summary>
        /// Allow snake to be attracted to magnets.
        /// </summary>
        /// <param name="isMagnetic"></param>
        public void SetMagnetic(bool isMagnetic)
        {
            _isMagnetic = isMagnetic;
        }

        public void StopFire()
        {
            StopCoroutine("Fire");
        }

        public void SnakeEaten(int ballId, bool isAISnakeEatEachOther = false)
        {
            // ballId is used as the index of the first ball removed; a count of 12 with
            // ballId 4 removes 8 balls, leaving indices 0 to 3.
            int ballCount = BallCount - ballId;
            RemoveBalls(ballCount, isAISnakeEatEachOther);
        }

    #region Accelerate
        /// <summary>
        /// A short boost sets a fixed speed without invincibility; AccelerateEnd resets speed to 4.
        /// </summary>
        public void SmallAccelerate()
        {
            IsAccelerate = true;
            _accelerateTime = 0.5f;
            BallMovementManager.verticalSpeed = 6f;
        }
        public void Accelerate()
        {
            IsAccelerate = true;
            _accelerateTime = 2f;
            BallMovementManager.verticalSpeed = BallMovementManager.verticalSpeedMax;
            // Invincibility is what makes BrokenCube destroy a block in one hit.
            BallMovementManager.Invincible = true;
            for (int i = 0; i < balls.Count; i++)
            {
                balls[i].ChangeSkin(_skinId, balls.Count);
            }
            
        }
        void StartGlinting()
        {
            for (int i = 0; i < balls.Count; i++)
            {
                balls[i]._sphere.GetComponent<Glinting>().StartGlinting();
            }
        }
        void StopGlinting()
        {
            for (int i = 0; i < balls.Count; i++)
            {
                balls[i]._sphere.GetComponent<Glinting>().StopGlinting();
            }
        }
        protected void AccelerateEnd()
        {
            IsAccelerate = false;
            BallMovementManager.verticalSpeed = 4f;
            BallMovementManager.Invincible = false;
            for (int i = 0; i < balls.Count; i++)
            {
                balls[i].ChangeSkin(_skinId, balls.Count);
            }
            // Ending acceleration also stops fury, so the two effects end together.
            FuryManager.Instance.StopFury();
        }
        #endregion 

        public virtual void SnakeKilledByOtherSnake(BaseSnake otherSnake)
        {
            
        }
    }
}
