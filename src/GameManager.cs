/*
 * Drives a Unity endless-runner level: it generates rows of blocks, food and walls ahead of the
 * player snake, places them as MapNode objects, recycles rows that fall behind, and scrolls a ring
 * of floor tiles. LoadRowData produces row layouts into a two-row buffer from a line-counting
 * state machine (starting phase, second phase, interval lines, block lines and barrages);
 * CreateRowBlock turns one layout into MapNodes and MapInfo records and queues the node line in
 * _ToBeRestoreList. Update drives UpdatePath, which builds a new row each time the snake's z
 * passes countForAddCube. The same singleton also holds account, real-name time-limit, coin,
 * reborn and challenge state, kept in PlayerPrefs and reported through Network.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.UI;
using GoogleMobileAds.Api.Mediation.AppLovin;
using SnakeBalls;
using DG.Tweening;
using Scripts.Core.Scene;
using Scripts.Core.Message;
using Message = Scripts.Core.Message.Messages;
using Scripts.GameLogic.Managers;
using Scripts.Utils;

[SerializeField]
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and returned by GetInstance; a second GameManager only logs an error and still
    /// replaces this reference, so the last one to wake is the one everyone reaches.
    /// </summary>
    private static GameManager instance = null;
    public static GameObject flashBlockInstance = null;
    public static List<Transform> allBlocks = new List<Transform>();
    public static List<Transform> allStarBlocks = new List<Transform>();
    public static List<Transform> allFoods = new List<Transform>();

    /// <summary>
    /// Written only by PauseGame and ResumeGame in this class; while it is false Update skips floor
    /// scrolling, row generation and the game timers.
    /// </summary>
    public static bool isGameStart = false;
    public static int BlockIdPool = 0;
    /// <summary>
    /// CreateBlock registers every block it builds here under its BlockId, and RecycleCurrentBlock
    /// removes the entry again.
    /// </summary>
    public static Dictionary<int, Block> blocksInSight = new Dictionary<int, Block>();
    /// <summary>
    /// CreateRowBlock adds one MapInfo per cell of each row it builds, except bomb and magnet
    /// cells, which add none; ResetItemsInRow drops the entries whose row matches the line it
    /// recycles.
    /// </summary>
    public static List<MapInfo> mapInfos = new List<MapInfo>(); // 提供给AI使用的

    public static int score = 0;
    public static bool m_globalIsGameOver = false;
    public Dictionary<int, MapNode> MapNodeDic;

    public GameObject gameOverUI;
    public GameObject gameStartUI;
    public bool IsSnakeDead;
    private int _snakeId;

    public bool isSkinUIStarted;

    private GameMode _gameMode = GameMode.Single;

    public GameObject _darkPanel;
    public GameObject _lightPanel;
    // 用户信息
    private string _nickName = string.Empty;
    private bool _isBindPhone;
    private bool _hasLogin;
    private bool _isVerified;
    public int InitBallsCount = 12;
    public string _userID = string.Empty;
    public string _token = string.Empty;
    public int _totalTime;
    public int _onLineTime;
    public int _age;
    public bool _hasCertificateInited;//是否已经初始化状态
    public bool _isCertified;//是否满18岁
    public bool _isRealNameOn;//是否打开实名认证
    /// <summary>
    /// The real-name limits in this group are compared directly with OnlineTime in
    /// ShowRealNameToast, while _secondPerMinute is the number of seconds UpdateRealName
    /// accumulates before each online-time upload.
    /// </summary>
    public int _secondPerMinute = 60; //分钟
    public int _tourTime = 60; //非认证游客60s
    public int _holidayGameTime = 3 * 60; //未成年人节假日 3小时
    public int _workDayTime = 90; //未成年人工作日1.5小时

    public int row;
    public int columns;
    public List<List<GameObject>> cube_Group;
    public Transform cube_Layer;
    private const string MAPNODE_PREFAB_PATH = "Prefab/MapNode";
    private const string FLOOR_PREFAB_PATH = "Prefab/NewScene/Environment";
    /// <summary>
    /// One floor tile spans FloorLength × columns × FloorScale along z; with 5 columns that is
    /// 21.542856 × 5 × 0.7 ≈ 75.4, so the three tiles cover about 226.2 units end to end.
    /// </summary>
    private const float FloorScale = 0.7f;
    private const int InitFloorCount = 3;
    private const float FloorYOffset = -0.74f;
    private const float FloorLength = 21.542856f;

    private SceneMode _sceneMode = SceneMode.DARK;
    public int snake_Length;

    public Light _directionLight;
    public Camera CanvasCamera;

    private int _totalCoin;
    private int _buySkinTime;

    public bool _isSpeedUp;
    public float cubeUpDistance = 10;
    public float cubeUpDuration = 0.3f;
    private float realNameTime;

    private float _singleGameTime;

    private CameraType _cameraType;

    public bool HasShowInterstitial;

    /// <summary>
    /// Visible rows in generation order, one Stack of MapNodes per row. CreateRowBlock enqueues at
    /// the back, ResetItemsInRow dequeues the oldest, and the map builders keep the length at row.
    /// </summary>
    public Queue<Stack<MapNode>> _ToBeRestoreList = new Queue<Stack<MapNode>>();
    /// <summary>
    /// Spare empty row stacks and spare MapNodes, refilled by ResetItemsInRow and drawn by
    /// CreateMapNodeLine and CreateMapNode, so rebuilding a row reuses earlier objects instead of
    /// allocating.
    /// </summary>
    public Stack<Stack<MapNode>> _MapNodeLinePool = new Stack<Stack<MapNode>>();
    public Stack<MapNode> _MapNodePool = new Stack<MapNode>();

    public bool _isJustReborn;

    public const float move_Speed = 3.66f;
    public float moving_Speed;

    private int _appId = 5;
    public int interval_Num;

    public GameObject fakeLightPlane;
    public GameObject mainCamera;

    public Text scoreText;
    public bool HasPlayed;
    private bool _inReview;
    private int _currentRebornTime;

    private string _beginTime = string.Empty;
    private string _endTime = string.Empty;

    private bool _isUpgrade;

    /// <summary>
    /// The player z at which UpdatePath builds the next row; every built row raises it by one, and
    /// ResetGame puts it back to 11.
    /// </summary>
    [NonSerialized] public int countForAddCube = 11;
    private int _multiRank = 20;

    public int barragePeriodMin = 1;
    public int barragePeriodMax = 3;
    public int intervalHeightMin = 1;
    public int intervalHeightMax = 3;
    public int blockLineCountMin = 1;
    public int blockLineCountMax = 3;
    public float intervalBallProbability = 0.1f;
    public int minBlockValue = 1;
    public int maxBlockValue = 50;
    public float minBarrageBlockValueFactor = 0.5f;
    public float minFirstAndLastBlockLineValueFactor = 0.25f;
    public float barProbability = 0.5f;
    /// <summary>
    /// A fury block's value in LoadRowData is startFuryValueMin + furyCount ×
    /// startFuryValueIncreaseStep, clamped into [startFuryValueMin, startFuryValueMax];
    /// furyOptionPeriod is the number of seconds elapsedTimeWithoutOption must reach before one may
    /// appear.
    /// </summary>
    public float startFuryValueMin = 25f;
    public float startFuryValueMax = 50f;
    public int startFuryValueIncreaseStep = 5;
    public float furyProbability = 0.3f;
    public float furyOptionPeriod = 10f;
    /// <summary>
    /// While the player's z is below this distance, ordinary block values drawn in LoadRowData are
    /// scaled by z / distance and floored at 1.
    /// </summary>
    public float m_NormalValueNeedDistance = 150f;

    public Color[] blockColors;
    public Material[] blockMaterials;

    [Range(0f, 1f)]
    public float randomBoxProbability_Barrier;
    [Range(0f, 1f)]
    public float randomBoxProbability_Food;
    [Range(0f, 1f)]
    public float randomBoxProbability_Wall;

    private int selectNum;
    private int barrierCountNum;
    private int furyCount;
    private bool m_isfuryState;
    /// <summary>
    /// Grows by deltaTime in Update during a run; ResetTimer zeroes it when a fury starts or stops,
    /// when a star, magnet or bomb block is built, and when LoadRowData places a fury block.
    /// </summary>
    private float elapsedTimeWithoutOption;
    /// <summary>
    /// currentLine counts the lines LoadRowData has produced and is matched against
    /// startingPhaseBallCoordinates; lineRemainingBeforeNextBlockLine counts down to the next block
    /// line, and blockLineRemainingBeforeNextBarrage counts block lines down to the next barrage
    /// out of currentBlockLineCountBetweenBarrage.
    /// </summary>
    private int currentLine;
    private int currentIntervalHeight;
    private int lineRemainingBeforeNextBlockLine;
    private int blockLineRemainingBeforeNextBarrage;
    private int currentBlockLineCountBetweenBarrage;
    /// <summary>
    /// Values ShowRealNameToast has already announced, both limit values and elapsed OnlineTime
    /// marks, so each message appears once; nothing in this class clears the list.
    /// </summary>
    public List<int> showToastMin = new List<int>();

    /// <summary>
    /// Look-ahead buffer of generated rows. LoadRowData refills it to two and hands out the oldest,
    /// and the newer row is the one the next row reads to continue its walls.
    /// </summary>
    public List<List<RowData>> m_data;

    public ParticleSystem[] mDarkParticles;
    public ParticleSystem[] mLightParticles;

    /// <summary>
    /// Phase flags advanced at the end of each LoadRowData line: the starting phase ends at its
    /// first barrage, which switches on secondPhase, and the second phase ends once a block line
    /// has been produced.
    /// </summary>
    private bool startingPhase;
    private bool secondPhase;

    public CurveRoadManager curveRoadManager;
    public bool cameraGo;

    // 开局配置文件
    [Serializable]
    public class StartingPhase
    {
        /// <summary>
        /// Sets the first interval before the first block line and also the number of lines in the
        /// grid from which the starting balls are drawn.
        /// </summary>
        public int intervalHeight = 5;
        /// <summary>
        /// Number of distinct grid cells that receive a starting food ball; it must not exceed
        /// intervalHeight × column or Initdata runs out of cells.
        /// </summary>
        public int ballCount = 3;
    }

    [Serializable]
    // 第二阶段配置文件
    public class SecondPhase
    {
        /// <summary>
        /// Interval height applied when the starting barrage ends, so the next block line comes
        /// after this many lines.
        /// </summary>
        public int intervalHeight = 3;
    }

    public StartingPhase startingPhaseNum = new StartingPhase();
    public SecondPhase secondPhaseNum = new SecondPhase();

    /// <summary>
    /// Lane count used by LoadRowData and Initdata; CreateRowBlock loops over columns instead and
    /// indexes the row data with it, so each row must hold at least columns entries.
    /// </summary>
    public int column = 5;
    public Vector3 cellSize = new Vector3(1f, 1f, 1f);
    // 起始阶段高阶里面的ball坐标
    public class Coordinates
    {
        int i;
        int j;

        public Coordinates(int i, int j)
        {
            this.i = i;
            this.j = j;
        }

        /// <summary>
        /// Value equality on (i, j), so startingPhaseBallCoordinates.Contains matches a freshly
        /// built Coordinates for the same cell.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            Coordinates other = obj as Coordinates;
            if (other == null)
            {
                return false;
            }

            return i == other.i && j == other.j;
        }

        public override int GetHashCode()
        {
            // XOR hash: equal coordinates hash alike, and swapped pairs such as (1, 2) and (2, 1)
            // share a hash but still differ under Equals.
            return i ^ j;
        }
    }

    /// <summary>
    /// One cell of a generated row: its content type and the number it carries, which is a block
    /// value, a food count, or 0.
    /// </summary>
    public struct RowData
    {
        public DATATYPE flag;
        public int value;

        public RowData(DATATYPE flag, int value)
        {
            this.flag = flag;
            this.value = value;
        }
    }

    /// <summary>
    /// Cells (line, lane) of the starting phase that hold a food ball; Initdata redraws them on
    /// every restart.
    /// </summary>
    private HashSet<Coordinates> startingPhaseBallCoordinates = new HashSet<Coordinates>();

    // 挑战车任务
    public ChallengeManager challengeManager = new ChallengeManager();
    public BeginnerGuideManager beginnerGuideManager = new BeginnerGuideManager();


    // 切换描述使用一个变量 login/lose_introduce
    public AdSource adSource = AdSource.RELIVE;
    /// <summary>
    /// x轴车道
    /// y轴碰撞箱高度
    /// </summary>
    public Vector3 foodScale = new Vector3(0.5f, 0.5f, 0.5f);
    /// <summary>
    /// foodLocation offsets food placed from row data, while newFoodLocation offsets food made
    /// through the public CreateFood overload.
    /// </summary>
    public Vector3 foodLocation = new Vector3(0f, -0.2f, 0.5f);
    public Vector3 newFoodLocation = new Vector3(0f, -0f, 0f);

    public Vector3 blockScale = new Vector3(0.95f, 0.5f, 1f);
    public Vector3 blockPosition = new Vector3(0f, -0.2f, 0.5f);

    public Vector3 wallScale = new Vector3(0.05f, 0.5f, 1f);
    public Vector3 wallPosition = new Vector3(0.5f, -0.2f, 1.5f);

    // 上一次挑战进度，用于动画比较
    public int lastChallengeProgress = -1;

    /// <summary>
    /// Row lists that DestroyRowData cleared after CreateRowBlock consumed them, handed out again
    /// by CreateRowData.
    /// </summary>
    private Stack<List<RowData>> _rowDataPool = new Stack<List<RowData>>();
    /// <summary>
    /// Scratch collections for picking block lanes in LoadRowData; both are cleared for every row.
    /// </summary>
    private HashSet<int> blockLanes = new HashSet<int>();
    private List<int> freeLanes = new List<int>();

    private string _market = string.Empty;
    private string _platform = string.Empty;
    private string _versionCode = "1.0";

    // 是否需要相机跟随
    public bool IsCameraNeedFollow = true;

    public string NickName
    {
        get
        {
            return _nickName;
        }
        set
        {
            _nickName = value;
        }
    }

    public GameMode GameMode
    {
        get
        {
            return _gameMode;
        }
        set
        {
            _gameMode = value;
        }
    }

    public int SnakeId
    {
        get
        {
            return _snakeId;
        }
        set
        {
            _snakeId = value;
        }
    }

    private string _userAgreement = string.Empty;

    public string UserAgreement
    {
        get
        {
            return _userAgreement;
        }
        set
        {
            _userAgreement = value;
        }
    }

    public bool IsBindPhone
    {
        get
        {
            return _isBindPhone;
        }
        set
        {
            _isBindPhone = value;
        }
    }
    public bool HasLogin
    {
        get
        {
            return _hasLogin;
        }
        set
        {
            _hasLogin = value;
        }
    }
    public bool IsVerified
    {
        get
        {
            return _isVerified;
        }
        set
        {
            _isVerified = value;
        }
    }

    public string UserID
    {
        get
        {
            return _userID;
        }
        set
        {
            _userID = value;
        }
    }

    public string Token
    {
        get
        {
            return _token;
        }
        set
        {
            _token = value;
        }
    }
    public int TotalTime
    {
        get
        {
            return _totalTime;
        }
        set
        {
            _totalTime = value;
        }
    }
    public int OnlineTime
    {
        get
        {
            return _onLineTime;
        }
        set
        {
            _onLineTime = value;
        }
    }

    public int Age
    {
        get
        {
            return _age;
        }
        set
        {
            _age = value;
        }
    }
    public bool HasCertificateInited
    {
        get
        {
            return _hasCertificateInited;
        }
        set
        {
            _hasCertificateInited = value;
        }
    }
    public bool IsCertified
    {
        get
        {
            return _isCertified;
        }
        set
        {
            _isCertified = value;
        }
    }
    public bool IsRealNameOn
    {
        get
        {
            return _isRealNameOn;
        }
        set
        {
            _isRealNameOn = value;
        }
    }

    public int SecondPerMinute
    {
        get
        {
            return _secondPerMinute;
        }
        set
        {
            _secondPerMinute = value;
        }
    }

    public int TourTime
    {
        get
        {
            return _tourTime;
        }
        set
        {
            _tourTime = value;
        }
    }
    public int HolidayGameTime
    {
        get
        {
            return _holidayGameTime;
        }
        set
        {
            _holidayGameTime = value;
        }
    }
    public int WorkDayGameTime
    {
        get
        {
            return _workDayTime;
        }
        set
        {
            _workDayTime = value;
        }
    }

    public SceneMode SceneMode
    {
        get
        {
            return _sceneMode;
        }
        set
        {
            _sceneMode = value;
        }
    }

    public int TotalCoin
    {
        get
        {
            return _totalCoin;
        }
        set
        {
            _totalCoin = value;
        }
    }

    public int BuySkinTime
    {
        get
        {
            return _buySkinTime;
        }
        set
        {
            _buySkinTime = value;
        }
    }

    public float SingleGameTime
    {
        get
        {
            return _singleGameTime;
        }
        set
        {
            _singleGameTime = value;
        }
    }

    public CameraType CurrentCameraType
    {
        get
        {
            return _cameraType;
        }
        set
        {
            _cameraType = value;
            // Every assignment, even of the same value, calls SwitchShadow after the new camera
            // type is stored.
            ShadowManager.Instance.SwitchShadow();
        }
    }

    public bool IsJustReborn
    {
        get
        {
            return _isJustReborn;
        }
        set
        {
            _isJustReborn = value;
        }
    }

    public bool InReview
    {
        get
        {
            return _inReview;
        }
        set
        {
            _inReview = value;
        }
    }

    public int CurrentRebornTime
    {
        get
        {
            return _currentRebornTime;
        }
        set
        {
            _currentRebornTime = value;
        }
    }

    public string BeginTime
    {
        get
        {
            return _beginTime;
        }
        set
        {
            _beginTime = value;
        }
    }

    public string EndTime
    {
        get
        {
            return _endTime;
        }
        set
        {
            _endTime = value;
        }
    }
    public bool IsUpgrade
    {
        get
        {
            return _isUpgrade;
        }
        set
        {
            _isUpgrade = value;
        }
    }

    public int MultiRank
    {
        get
        {
            return _multiRank;
        }
        set
        {
            _multiRank = value;
        }
    }

    public bool IsNewChallenge
    {
        get
        {
            // A missing key reads as 1, so a fresh install starts with IsNewChallenge true; the
            // setter saves PlayerPrefs immediately.
            return PlayerPrefs.GetInt("IsNewChallenge", 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("IsNewChallenge", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public int ChallengeGameCountForComplete
    {
        get
        {
            // Persisted counter that OnChallengeReward reports and OnChallengeSwitch resets to 0.
            return PlayerPrefs.GetInt("ChallengeGameCountForComplete", 0);
        }
        set
        {
            PlayerPrefs.SetInt(
                "ChallengeGameCountForComplete",
                value
            );
            PlayerPrefs.Save();
        }
    }


    void Awake()
    {
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = false;
        // A second instance only logs here and still takes over the static reference below.
        if (instance)
        {
            Debug.LogError("Constructor twice!!!");
        }
        instance = this;
        // A fury start raises furyCount, which raises the next fury block's value, and blocks
        // further fury blocks until onFuryStop clears m_isfuryState; both handlers restart the
        // no-option timer.
        FuryManager.onFuryStart += delegate ()
        {
            furyCount++;
            m_isfuryState = true;
            SoundManager.GetInstance().PlayFuryStartAudio();
            ResetTimer();
        };
        FuryManager.onFuryStop += delegate ()
        {
            m_isfuryState = false;
            ResetTimer();
        };
        // m_data must exist before Initdata, which starts by clearing it.
        m_data = new List<List<RowData>>();
        Initdata();
    }

    void Start()
    {
        SetupPlatform();

        AppLovin.Initialize();
        DeviceManager.Instance.Init();
        // 无论进入单机/多人游戏，必须先完成多语言初始化，即游客名字等依赖多语言
        LocalizationManager.Instance.Init();
        ShareManager.Instance.Init();
        SoundManager.GetInstance().Init();
        SkinManager.Instance.Init();
        NameManager.Instance.Init();
        DailyRewardManager.Instance.Init();
        Network.Instance.CheckIpv6();
        AdManager.GetInstance().HasRemovedAd = true;
        int NoAd = PlayerPrefs.GetInt("RemoveAd", 0);
        if (NoAd == 1)
        {
            AdManager.GetInstance().HasRemovedAd = true;
        }
        // Coins persist under the TotalCoin key; ChangeCoin writes them back.
        _totalCoin = PlayerPrefs.GetInt("TotalCoin", 0);
        // Builds the first map before the game scene is cached and shown.
        InitMap();
        blocksInSight = new Dictionary<int, Block>();
        ScenesManager.Instance.Intialize();
        ScenesManager.Instance.CacheScene("SceneGame");
        ScenesManager.Instance.ChangeScene("SceneGame");
        WindowManager.Instance.ShowSplash();
        if (!IsMainLandUser())
        {
            BaseTenjin tenjin = Tenjin.getInstance(Configs.Instance.TENJIN_APP_ID);
            tenjin.Connect();
        }
        TimeUtil.SaveDateTime();
        _beginTime = TimeUtil.GetTimeStamp().ToString();

        SoundManager.GetInstance().PlayBgmAudio();

        Network.Instance.GetCommonConfig(Network.DealWithCommonConfigs);
        Network.Instance.GetAchievementConfig(Network.DealWithAchievementConfigs);

        beginnerGuideManager.Init();

        MessageHandler.Instance.addListener(Message.CHALLENGE_REWARD, OnChallengeReward);
        MessageHandler.Instance.addListener(Message.CHALLENGE_SWITCH, OnChallengeSwitch);
        challengeManager.Init();

        MessageHandler.Instance.addListener(Message.RECYCLE_ITEM, RecycleAllItems);

        MessageHandler.Instance.addListener<bool>(Message.HIDE_ITEM, ToggleItems);

        // GetInstance already returns this object here because Awake ran first.
        GetInstance().UserID = PlayerPrefs.GetString("UserID", string.Empty);
        GetInstance().Token = PlayerPrefs.GetString("Token", string.Empty);
        Debug.LogWarning("user id:" + GetInstance().UserID);
        Debug.LogWarning("Token set:" + !string.IsNullOrEmpty(GetInstance().Token));
        string languageName = LocalizationManager.Instance.Language == LocalizationManager.SystemLanguage.Chinese ? "游客" : "Tourist";//初始化的时候没法获取到多语言的句子 就只能这样写个假的
        // The fallback name is written back so the key exists after the first launch.
        NickName = PlayerPrefs.GetString("NickName", languageName);
        PlayerPrefs.SetString("NickName", NickName);

        // Any positive saved high score marks the player as returning through _isUpgrade.
        int hightScore = PlayerPrefs.GetInt("HightScore", 0);
        if (hightScore > 0)
        {
            _isUpgrade = true;
        }
        else
        {
            _isUpgrade = false;
        }
        // Stored credentials choose the login path: a missing user id or token requests a visitor
        // login, otherwise the saved account's info is requested.
        if (GetInstance().UserID == string.Empty || GetInstance().Token == string.Empty)
        {
            Network.Instance.RequestVisitorLogin(Network.DealWithVisitorLogin);
        }
        else
        {
            Network.Instance.RequestUserInfo(Network.DealWithUserInfo);
        }

    }

    /// <summary>
    /// Only for uncertified players while real-name checks are on; the flag passed along tells the
    /// window whether OnlineTime is still below TourTime.
    /// </summary>
    public void ShowRealNameInputUI()
    {
        if (!IsCertified && IsRealNameOn)  //没有认证过
        {
            WindowManager.Instance.ShowRealNameUI(OnlineTime < TourTime);
        }
    }

    /// <summary>
    /// Picks a message from certification and age: certified adults get nothing; certified minors
    /// get the forbidden-hours box, a once-only limit box, or a once-only progress toast at each
    /// multiple of 15 of OnlineTime; uncertified players who have reached TourTime get the
    /// real-name window.
    /// </summary>
    public void ShowRealNameToast()
    {
        if (IsCertified && Age >= 18)
        {
            return;
        }
        if (IsCertified)
        {
            if (TimeUtil.isForbidTime())
            {
                WindowManager.Instance.ShowMessageBox("您是未成年人，按照有关规定， 每日22点至次日8点，无法使用游戏。", true, true);
                return;
            }
            // The default holiday limit is 180 and the workday limit 90; OnlineTime is compared
            // with the chosen value directly.
            int gameTime = TimeUtil.isHoliday() ? HolidayGameTime : WorkDayGameTime;
            if (OnlineTime >= gameTime)//未成年人 游戏时间已到
            {
                if (!hasShowToast(gameTime))
                {
                    addShowToastMin(gameTime);
                    WindowManager.Instance.ShowMessageBox("您是未成年人, 按照有关规定, 今日游戏时间已达上限。", true, true);
                }

            }
            else//提示玩家 已玩游戏x分钟  （当前游戏时间 % 15 == 0 提示1次）
            {
                // OnlineTime 0 also passes the % 15 test, so a toast can appear right at the
                // start. With the workday limit 90 and OnlineTime 45, the toast shows 90 and 45,
                // and 45 is recorded so it does not repeat.
                if (OnlineTime % 15 == 0 && !hasShowToast(OnlineTime))
                {
                    addShowToastMin(OnlineTime);
                    string str = string.Format("您是未成年人，按照有关规定，您今日只能使用<color=yellow>{0}分钟</color>游戏，目前累计在线<color=yellow>{1}分钟</color>", gameTime, OnlineTime);
                    WindowManager.Instance.ShowToast(str);
                }

            }
        }
        else  //没有认证过 游戏时间已到 弹出提示
        {
            // There is no once-only record on this path, so the window is requested on every call
            // while the condition holds.
            if (OnlineTime >= TourTime)
            {
                WindowManager.Instance.ShowRealNameUI(false);
            }
        }
    }
    private void addShowToastMin(int min)
    {
        showToastMin.Add(min);
    }
    /// <summary>
    /// Linear scan of showToastMin; the list grows by one entry per message shown.
    /// </summary>
    private bool hasShowToast(int min)
    {
        for (int i = 0; i < showToastMin.Count; i++)
        {
            if (showToastMin[i] == min)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Runs for uncertified players and certified minors. Every SecondPerMinute seconds of real
    /// time it uploads online time; the counter is reset to 0 rather than reduced, so a tick
    /// landing at 60.02 s starts the next minute at 0. Toasts are only checked between runs.
    /// </summary>
    private void UpdateRealName()
    {
        if (!IsCertified || (IsCertified && Age < 18))
        {
            realNameTime += Time.deltaTime;
            if (realNameTime >= SecondPerMinute)
            {
                realNameTime = 0;
                Network.Instance.UploadOnlineTime(Network.UploadOnlineTimeCallback);
            }

            if (!isGameStart)
            {
                ShowRealNameToast();
            }
        }
    }

    void Update()
    {
        beginnerGuideManager.Update();
        challengeManager.Update(Time.deltaTime);
        if (HasCertificateInited && IsRealNameOn)
        {
            UpdateRealName();
        }

        // Floors scroll whenever a run is active and the camera follows, even with the skin UI
        // open or the snake out of balls, because this comes before the early returns.
        if (isGameStart && IsCameraNeedFollow)
        {
            UpdateFloorPos();
        }

        if (!isGameStart || isSkinUIStarted)
        {
            return;
        }

        // A snake with no balls stops row generation and both timers below.
        if (SnakeManager.Instance.GetPlayerSnake().Balls.Count <= 0)
        {
            return;
        }

        UpdatePath();
        elapsedTimeWithoutOption += Time.deltaTime;
        GetInstance().SingleGameTime += Time.deltaTime;
    }

    static int pauseGameCount = 0;

    /// <summary>
    /// Pauses nest: the run is active only while the counter is below 0. Starting from 0, one
    /// ResumeGame gives -1 and starts the run, one PauseGame brings it back to 0 and stops it, and
    /// two pauses then need two resumes.
    /// </summary>
    public static void PauseGame()
    {
        pauseGameCount++;
        isGameStart = pauseGameCount < 0;
    }

    /// <summary>
    /// force drops every pending pause by setting the counter to -1, so the run restarts however
    /// many PauseGame calls came before.
    /// </summary>
    public static void ResumeGame(bool force = false)
    {
        if (force)
        {
            pauseGameCount = -1;
        }
        else
        {
            pauseGameCount--;
        }
        isGameStart = pauseGameCount < 0;
    }

    /// <summary>
    /// Restarts the row generator and rebuilds the map; with a full queue, InitMap recycles one old
    /// line for each new one, so the previous map is cleared as it goes.
    /// </summary>
    public void StartNormalGame()
    {

        MessageHandler.Instance.notify(Message.TOGGLE_SNAKE_SWIPE, true);
        AdManager.GetInstance().RequestBanner();
        GetInstance().Initdata();
        GetInstance().InitMap();
        GuideAnimation.GetInstance().StartUITrue();
        GetInstance().isSkinUIStarted = false;
        MessageHandler.Instance.notify(Message.HIDE_ITEM, true);
    }

    public void UpdatePath()
    {
        if (!m_globalIsGameOver)
        {
            Transform playerBall = SnakeManager.Instance.GetPlayerSnake().MainBall.transform;
            int move_Row = 0;

            // When the ball's z reaches the threshold, rows are built move_Row + 1 times, where
            // move_Row is the whole-number z modulo the threshold; each round recycles the oldest
            // line, advances currentMapRow and builds one row. Threshold 11 and z 11.3 give 11 %
            // 11 = 0, one row, threshold 12; a jump to z 13.2 at threshold 12 gives 13 % 12 = 1,
            // two rows, threshold 14.
            if (playerBall.position.z >= countForAddCube)
            {
                int convert_int = (int)playerBall.position.z;
                move_Row = convert_int % countForAddCube;
                while (move_Row >= 0)
                {
                    move_Row--;
                    countForAddCube++;
                    ResetItemsInRow();
                    currentMapRow++;
                    InitRowWithData(currentMapRow);
                }
            }

            // Exactly two particle systems of the current scene mode are moved, so each array
            // needs at least two entries; they are kept 80 units ahead of the ball and the fake
            // light plane 2 units behind it.
            if (_sceneMode == SceneMode.DARK)
            {
                for (int j = 0; j < 2; j++)
                {
                    tempPos = mDarkParticles[j].transform.position;
                    tempPos.z = playerBall.position.z + 80;
                    mDarkParticles[j].transform.position = tempPos;
                }
            }

            else if (_sceneMode == SceneMode.LIGHT)
            {
                for (int j = 0; j < 2; j++)
                {
                    tempPos = mLightParticles[j].transform.position;
                    tempPos.z = playerBall.position.z + 80;
                    mLightParticles[j].transform.position = tempPos;
                }
            }

            tempPos = fakeLightPlane.transform.position;
            tempPos.z = playerBall.position.z - 2;
            fakeLightPlane.transform.position = tempPos;
        }
    }

    private bool HasBlockOrWallChild(GameObject target)
    {
        for (int i = 0; i < target.transform.childCount; i++)
        {
            if (target.transform.GetChild(i).name == "Block" || target.transform.GetChild(i).name == "Wall")
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only unregisters the id from blocksInSight; the block object and its MapNode are left as
    /// they are.
    /// </summary>
    public void RecycleCurrentBlock(int blockId)
    {
        blocksInSight.Remove(blockId);
    }


    /// <summary>
    /// Reuses an empty stack handed back by RestoreMapNodeLine when one is available.
    /// </summary>
    private Stack<MapNode> CreateMapNodeLine()
    {
        if (_MapNodeLinePool.Count > 0)
        {
            return _MapNodeLinePool.Pop();
        }
        return new Stack<MapNode>();
    }

    /// <summary>
    /// A reused node only gets its code renamed here; the caller sets _mapRow and the item fields.
    /// </summary>
    private MapNode CreateMapNode(int code)
    {
        if (_MapNodePool.Count > 0)
        {
            MapNode node = _MapNodePool.Pop();
            node.nodeName = code;
            return node;
        }
        return new MapNode(code);
    }

    private void RestoreMapNodeLine(Stack<MapNode> nodeLine)
    {
        _MapNodeLinePool.Push(nodeLine);
    }
    //InitFloors与SetFloorPosition中的lastFloorIndex的方向是顺时针/逆时针，尽量保持一致
    private List<GameObject> floorTotals;
    int lastFloorIndex;
    /// <summary>
    /// The first call instantiates InitFloorCount tiles from Resources, scaled by columns ×
    /// FloorScale and laid end to end along z; later calls, on scene reset, rescale the same tiles
    /// and move them back to 0, one spacing and two spacings. It must run before UpdateFloorPos or
    /// SetFloorAndPlanePos, which index floorTotals.
    /// </summary>
    public void InitFloors()
    {
        if (floorTotals == null)
        {
            floorTotals = new List<GameObject>();
            for (int i = 0; i < InitFloorCount; i++)
            {
                GameObject floor = Instantiate(Resources.Load(FLOOR_PREFAB_PATH) as GameObject, new Vector3(0f, -0.5f, 0f), Quaternion.identity);
                floor.transform.localScale = new Vector3(columns * FloorScale, columns * FloorScale, columns * FloorScale);
                floor.transform.position = new Vector3(0f, FloorYOffset, FloorLength * columns * FloorScale * i);
                floorTotals.Add(floor);
            }
        }
        else
        {
            // 场景重置调用到这里
            for (int i = 0; i < floorTotals.Count; i++)
            {
                floorTotals[i].transform.localScale = new Vector3(columns * FloorScale, columns * FloorScale, columns * FloorScale);
                floorTotals[i].transform.position = new Vector3(0f, FloorYOffset, FloorLength * columns * FloorScale * i);
            }
        }
        lastFloorIndex = 0;
    }

    public void InitMap()
    {
        // 先生成row/2行空的Blocks，然后开始生成数据Blocks
        for (int i = 0; i < row; i++)
        {
            if (_ToBeRestoreList.Count >= row)
            {
                ResetItemsInRow();
            }
            if (i > row / 2 && i < row)
            {
                currentMapRow = i;
                InitRowWithData(i);
            }
            else
            {
                _ToBeRestoreList.Enqueue(CreateMapNodeLine());
            }
        }
        restoreRow = 0;
        InitFloors();
    }

    /// <summary>
    /// Trims the queue to row lines, then recycles and replaces each of them with an empty line, so
    /// every earlier row is recycled and the map ends as row empty lines. currentMapRow is set to
    /// row - 1 so the next generated row follows right after.
    /// </summary>
    public void InitEmptyMap()
    {
        while (_ToBeRestoreList.Count > row)
        {
            ResetItemsInRow();
        }
        for (int i = 0; i < row; i++)
        {
            if (_ToBeRestoreList.Count >= row)
            {
                ResetItemsInRow();
            }
            _ToBeRestoreList.Enqueue(CreateMapNodeLine());
        }
        currentMapRow = row - 1;
        restoreRow = 0;
        InitFloors();
    }

    /// <summary>
    /// Clears the map as InitEmptyMap does, recycles one more empty line and queues a single row
    /// built from rowDataList at z = targetRow, keeping the queue at row lines. CreateRowBlock
    /// clears and pools rowDataList, so the caller must not use it afterwards. currentMapRow is not
    /// changed here and is the row number recorded on the new nodes and MapInfo entries.
    /// </summary>
    public void CreateMapWithOneRow(int targetRow, List<RowData> rowDataList)
    {
        while (_ToBeRestoreList.Count > row)
        {
            ResetItemsInRow();
        }
        for (int i = 0; i < row; i++)
        {
            if (_ToBeRestoreList.Count >= row)
            {
                ResetItemsInRow();
            }
            _ToBeRestoreList.Enqueue(CreateMapNodeLine());
        }

        ResetItemsInRow();
        CreateRowBlock(targetRow, targetRow, rowDataList);
    }

    /// <summary>
    /// Ring-buffer scroll: once the ball is more than one tile spacing past the tile at
    /// lastFloorIndex, that tile jumps ahead by count × spacing and the index moves on. With 5
    /// columns and tiles at 0, 75.4 and 150.8, reaching z 75.5 sends the first tile to about 226.2
    /// and sets lastFloorIndex to 1. At most one tile moves per frame.
    /// </summary>
    private void UpdateFloorPos()
    {
        if (SnakeManager.Instance.GetPlayerSnake() != null && SnakeManager.Instance.GetPlayerSnake().MainBall != null)
        {
            Transform bPos = SnakeManager.Instance.GetPlayerSnake().MainBall.transform;

            if ((bPos.transform.position.z - floorTotals[lastFloorIndex].transform.position.z) > (FloorLength * columns * FloorScale))
            {
                floorTotals[lastFloorIndex].transform.position = new Vector3(floorTotals[lastFloorIndex].transform.position.x, floorTotals[lastFloorIndex].transform.position.y, floorTotals[lastFloorIndex].transform.position.z + FloorLength * columns * FloorScale * floorTotals.Count);
                lastFloorIndex = (lastFloorIndex + 1) % floorTotals.Count;
            }
        }
    }

    /// <summary>
    /// Pulls tiles back for a snake placed at snakeZ: while the tile at lastFloorIndex is within
    /// two spacings of snakeZ, the previous tile in the ring moves back by 15.08 × columns × count
    /// (226.2 with 5 columns and 3 tiles) and becomes lastFloorIndex. With tiles at 0, 75.4 and
    /// 150.8, index 0 and snakeZ 100: 100 ≤ 150.8, so the third tile goes to about -75.4 and the
    /// index becomes 2; then 175.4 &gt; 150.8 ends the loop.
    /// </summary>
    public void SetFloorAndPlanePos(float snakeZ)
    {
        while ((snakeZ - floorTotals[lastFloorIndex].transform.position.z) <= (FloorLength * columns * FloorScale * 2))
        {
            int index = (lastFloorIndex - 1 + floorTotals.Count) % floorTotals.Count;
            floorTotals[index].transform.position = new Vector3(floorTotals[index].transform.position.x, floorTotals[index].transform.position.y, floorTotals[index].transform.position.z - 15.08f * columns * floorTotals.Count);
            lastFloorIndex = (lastFloorIndex - 1 + floorTotals.Count) % floorTotals.Count;
        }

        Vector3 newPos = fakeLightPlane.transform.position;
        newPos.z = snakeZ - 2;
        fakeLightPlane.transform.position = newPos;
    }

    /// <summary>
    /// Null until Awake has run.
    /// </summary>
    public static GameManager GetInstance()
    {
        return instance;
    }

    public bool IsMainLandUser()
    {
        // 该代码被废弃，写死为主站用户
        return true;
    }

    private Vector3 tempPos;

    int restoreRow;
    /// <summary>
    /// Row number of the newest generated row; InitRowWithData places new rows at this z, and
    /// CreateRowBlock records it on every node and MapInfo.
    /// </summary>
    [NonSerialized] public int currentMapRow;

    //拿到数据后生成新行的建筑节点

    public void InitMapItemsInRow(List<GameObject> cubesInLine, int line)
    {
        InitRowWithData(line);
    }

    //重置已生成行的建筑节点
    public void ResetItemsInRow()
    {
        // Recycles the oldest queued line: each node is destroyed through DestroyNode and returned
        // to _MapNodePool, the empty stack returns to the line pool, and MapInfo entries with the
        // line's row number are removed. This local hides the row field; it takes the row of the
        // last node popped, so an empty line leaves it at 0 and entries for row 0 are removed
        // instead. Queue.Dequeue throws on an empty queue.
        int row = 0;
        Stack<MapNode> nodeLine = _ToBeRestoreList.Dequeue();
        while (nodeLine.Count > 0)
        {
            MapNode node = nodeLine.Pop();
            row = node._mapRow;
            node.DestroyNode();
            _MapNodePool.Push(node);
        }
        RestoreMapNodeLine(nodeLine);
        // Walking backwards keeps removals from shifting entries that have not been checked yet.
        for (int i = mapInfos.Count - 1; i >= 0; i--)
        {
            if (mapInfos[i].row == row)
            {
                mapInfos.Remove(mapInfos[i]);
            }
        }
    }

    /// <summary>
    /// Takes row data from the beginner guide while it is guiding, otherwise from the generator;
    /// line only sets the node codes, while the z position comes from currentMapRow.
    /// </summary>
    private void InitRowWithData(int line)
    {
        List<RowData> data = beginnerGuideManager.IsGuiding ? beginnerGuideManager.LoadRowData() : LoadRowData();
        CreateRowBlock(line, currentMapRow, data);
    }

    private void CreateRowBlock(int line, int targetRow, List<RowData> loadOutData)
    {
        Vector3 formVector = new Vector3(0f, 0f, targetRow);
        Stack<MapNode> newMapNode = CreateMapNodeLine();

        // Computed once for the whole row; it decides whether FOOD and WALLFOOD cells spawn
        // anything.
        bool canProduceFood = CanProduceFood(loadOutData);

        for (int i = 0; i < columns; i++)
        {
            RowData cellData = loadOutData[i];
            formVector.x = -1 * columns / 2 + i;

            int code = (line % row) * columns + i;
            MapNode mapNode = CreateMapNode(code);
            mapNode._mapRow = currentMapRow;
            // 0 空闲
            switch (cellData.flag)
            {
                case DATATYPE.NONE:
                    {
                        MapInfo blockInfo = new MapInfo(DATATYPE.NONE, 0, formVector, currentMapRow);
                        mapInfos.Add(blockInfo);
                        break;
                    }
                case DATATYPE.BLOCK:
                    {
                        MapInfo blockInfo = new MapInfo(DATATYPE.BLOCK, loadOutData[i].value, formVector, currentMapRow);
                        mapInfos.Add(blockInfo);
                        mapNode._block = CreateBlock(code, formVector, loadOutData, i);
                        break;
                    }
                // A wall is recorded for the AI as an empty cell; only the Bar object is created.
                case DATATYPE.WALL:
                    {
                        MapInfo blockInfo = new MapInfo(DATATYPE.NONE, 0, formVector, currentMapRow);
                        mapInfos.Add(blockInfo);
                        mapNode._wall = CreateWall(code, formVector);
                        break;
                    }
                // When food is suppressed the cell is recorded and left empty; for WALLFOOD the
                // wall is dropped as well.
                case DATATYPE.FOOD:
                    if (canProduceFood)
                    {
                        MapInfo blockInfo = new MapInfo(DATATYPE.FOOD, cellData.value, formVector, currentMapRow);
                        mapInfos.Add(blockInfo);
                        mapNode._food = CreateFood(code, formVector, cellData);
                    }
                    else
                    {
                        MapInfo blockInfo = new MapInfo(DATATYPE.NONE, 0, formVector, currentMapRow);
                        mapInfos.Add(blockInfo);
                    }
                    break;
                case DATATYPE.WALLFOOD:
                    if (canProduceFood)
                    {
                        MapInfo blockInfo = new MapInfo(DATATYPE.FOOD, cellData.value, formVector, currentMapRow);
                        mapInfos.Add(blockInfo);
                        mapNode._food = CreateFood(code, formVector, cellData);
                        mapNode._wall = CreateWall(code, formVector);
                    }
                    else
                    {
                        MapInfo blockInfo = new MapInfo(DATATYPE.NONE, 0, formVector, currentMapRow);
                        mapInfos.Add(blockInfo);
                    }
                    break;
                // Recorded as a block; the wall and the block share one node and code.
                case DATATYPE.BLOCKWALL:
                    {
                        MapInfo blockInfo = new MapInfo(DATATYPE.BLOCK, loadOutData[i].value, formVector, currentMapRow);
                        mapInfos.Add(blockInfo);
                        mapNode._wall = CreateWall(code, formVector);
                        mapNode._block = CreateBlock(code, formVector, loadOutData, i);
                        break;
                    }
                // Star blocks are built only in Single mode; in Multiple mode the cell is recorded
                // as empty, and any other mode adds neither an item nor a MapInfo.
                case DATATYPE.STARBLOCK:
                    if (GetInstance().GameMode == GameMode.Single)
                    {
                        MapInfo blockInfo = new MapInfo(DATATYPE.STARBLOCK, loadOutData[i].value, formVector, currentMapRow);
                        mapInfos.Add(blockInfo);
                        mapNode._block = CreateBlock(code, formVector, loadOutData, i);
                        ResetTimer();
                    }
                    else if (GetInstance().GameMode == GameMode.Multiple)
                    {
                        MapInfo blockInfo = new MapInfo(DATATYPE.NONE, 0, formVector, currentMapRow);
                        mapInfos.Add(blockInfo);
                    }
                    break;
                // Magnet and bomb blocks get an object and restart the no-option timer but add no
                // MapInfo entry.
                case DATATYPE.MAGNETBLOCK:
                    {
                        mapNode._block = CreateBlock(code, formVector, loadOutData, i);
                        ResetTimer();
                    }
                    break;
                case DATATYPE.BOMBBLOCK:
                    {
                        mapNode._block = CreateBlock(code, formVector, loadOutData, i);
                        ResetTimer();
                    }
                    break;
                // Any flag not listed above, such as DEATHBLOCK, ends here and throws, so row data
                // may only use these types.
                default:
                    throw new UnassignedReferenceException("给的值不对劲");
            }

            newMapNode.Push(mapNode);
        }
        _ToBeRestoreList.Enqueue(newMapNode);
        DestroyRowData(loadOutData);
    }

    /// <summary>
    /// Picks a factory from flag and value: star blocks come from StarBlockFactory, all others by
    /// the band (value - 1) / 5 with integer division: 1–5 tree, 6–10 wood box, 11–20 soil, 21–30
    /// stone, 31–40 pillar, 41 and up iron. Values from -4 to 0 also land in band 0, and bomb and
    /// magnet blocks go through the same bands.
    /// </summary>
    Block CreateBlock(int code, Vector3 pos, List<RowData> rowData, int index)
    {
        Block item = null;
        int value = rowData[index].value;
        if (rowData[index].flag == DATATYPE.STARBLOCK)
        {
            item = StarBlockFactory.Instance.CreateBlock();
        }
        else
        {
            switch ((value - 1) / 5)
            {
                case 0:
                    item = TreeBlockFactory.Instance.CreateBlock();
                    break;
                case 1:
                    item = WoodBoxBlockFactory.Instance.CreateBlock();
                    break;
                case 2:
                case 3:
                    item = SoilBlockFactory.Instance.CreateBlock();
                    break;
                case 4:
                case 5:
                    item = StoneBlockFactory.Instance.CreateBlock();
                    break;
                case 6:
                case 7:
                    item = PillarBlockFactory.Instance.CreateBlock();
                    break;
                default:
                    item = IronBlockFactory.Instance.CreateBlock();
                    break;
            }
        }

        // A reused block may still hold a running sequence; it is killed before the block is
        // repositioned so old motion cannot carry over.
        if (item.CurrentSeq != null)
        {
            item.CurrentSeq.Kill();
        }
        // Dictionary.Add throws when the BlockId is already registered, so every live block needs
        // a distinct id.
        blocksInSight.Add(item.BlockId, item);

        Transform itemTransform = item.transform;
        itemTransform.position = pos + blockPosition;
        item.StartValue = rowData[index].value;
        item.SetBlockColor(rowData[index].value, rowData[index].flag == DATATYPE.STARBLOCK, rowData[index].flag);
        item.Code = code;
        // In review mode outside the guide, blocks in a row whose two end cells are not both
        // blocks sway sideways in an endless DOTween loop. The offsets are computed from the whole
        // row, so every block in it moves by the same amounts.
        if (GetInstance().InReview && !GetInstance().beginnerGuideManager.IsGuiding && CanMove(rowData))
        {
            float leftOffset = GetLeftOffset(rowData);
            float rightOffset = GetRightOffset(rowData);
            // A negative offset means a block occupies an end lane; the block is pushed inward by
            // that amount and the slack moves to the other side. With 5 lanes and blocks in lanes
            // 0 and 2: left = -0.5 and right = 0.5 + (3 - 2) = 1.5, so the block moves 0.5 right,
            // left becomes 0 and right 1.0.
            if (leftOffset < 0)
            {
                itemTransform.position = new Vector3(itemTransform.position.x - leftOffset, itemTransform.position.y, itemTransform.position.z);
                rightOffset = rightOffset + leftOffset;
                leftOffset = 0;
            }
            else if (rightOffset < 0)
            {
                itemTransform.position = new Vector3(itemTransform.position.x + rightOffset, itemTransform.position.y, itemTransform.position.z);
                leftOffset = leftOffset + rightOffset;
                rightOffset = 0;
            }
            // Motion runs at 1.5 units per second, and a zero offset gives zero-length steps. The
            // four steps go out left, back, out right and back, all relative to the position held
            // when the sequence is built.
            float leftDuration = leftOffset == 0 ? 0 : leftOffset / 1.5f;
            float rightDuration = rightOffset == 0 ? 0 : rightOffset / 1.5f;
            item.CurrentSeq = DOTween.Sequence();
            item.CurrentSeq.Append(itemTransform.DOMoveX(itemTransform.position.x - leftOffset, leftDuration).SetEase(Ease.Linear));
            item.CurrentSeq.Append(itemTransform.DOMoveX(itemTransform.position.x, leftDuration).SetEase(Ease.Linear));
            item.CurrentSeq.Append(itemTransform.DOMoveX(itemTransform.position.x + rightOffset, rightDuration).SetEase(Ease.Linear));
            item.CurrentSeq.Append(itemTransform.DOMoveX(itemTransform.position.x, rightDuration).SetEase(Ease.Linear));
            item.CurrentSeq.SetLoops(-1);
        }
        return item;
    }

    bool IsFullRow(List<RowData> rowData)//一行有无空行
    {
        for (int i = 0; i < rowData.Count; i++)
        {
            if (rowData[i].flag == DATATYPE.NONE)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Free distance left of the leftmost block: 0.5 + (index - 1), so a block in lane 1 gives 0.5
    /// and one in lane 0 gives -0.5; a row without blocks gives 0.
    /// </summary>
    float GetLeftOffset(List<RowData> rowData)
    {

        for (int i = 0; i < rowData.Count; i++)
        {
            if (IsBlock(rowData[i].flag))
            {
                return 0.5f + (i - 1);
            }
        }
        return 0;
    }

    /// <summary>
    /// Covers every block flavour, a wider set than the one CanProduceFood checks.
    /// </summary>
    private bool IsBlock(DATATYPE flag)
    {
        if (flag == DATATYPE.BLOCK || flag == DATATYPE.BLOCKWALL || flag == DATATYPE.STARBLOCK || flag == DATATYPE.BOMBBLOCK || flag == DATATYPE.DEATHBLOCK || flag == DATATYPE.MAGNETBLOCK)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Mirror of GetLeftOffset: with 5 lanes, a rightmost block in lane 3 gives 0.5 + (3 - 3) = 0.5
    /// and one in lane 4 gives -0.5.
    /// </summary>
    float GetRightOffset(List<RowData> rowData)
    {
        for (int i = rowData.Count - 1; i >= 0; i--)
        {
            if (IsBlock(rowData[i].flag))
            {
                return 0.5f + ((rowData.Count - 2) - i);
            }
        }
        return 0;
    }
    bool CanMoveLeft(List<RowData> rowData)
    {
        if (IsBlock(rowData[0].flag))
        {
            return true;
        }
        return false;
    }
    bool CanMoveRight(List<RowData> rowData)
    {
        if (IsBlock(rowData[rowData.Count - 1].flag))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Food is allowed when the row has no plain, wall or star block, or when it has one and
    /// CanMove is false because both end lanes hold blocks. It does not look at review mode, so
    /// food is dropped from rows with blocks and an open end lane whether or not those blocks
    /// actually sway.
    /// </summary>
    bool CanProduceFood(List<RowData> rowData)//食物的生成条件
    {
        bool hasBlock = false;
        for (int i = 0; i < rowData.Count; i++)
        {
            if (rowData[i].flag != DATATYPE.BLOCK && rowData[i].flag != DATATYPE.BLOCKWALL && rowData[i].flag != DATATYPE.STARBLOCK)
            {
                continue;
            }
            hasBlock = true;
        }
        if ((hasBlock && !CanMove(rowData)) || !hasBlock)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// False only when both the first and the last cell hold some kind of block.
    /// </summary>
    bool CanMove(List<RowData> rowData)
    {
        if (IsBlock(rowData[0].flag))
        {
            if (IsBlock(rowData[rowData.Count - 1].flag))
            {
                return false;
            }
        }
        return true;
    }


    /// <summary>
    /// For food made outside row data: it is placed at pos + newFoodLocation, takes its item from
    /// the factory by skinId, id and total, and can hide its value label.
    /// </summary>
    public BallItem CreateFood(int code, Vector3 pos, int value, int skinId, bool visible = true, int id = 0, int total = 0)
    {

        BallItem item = BallItemFactory.Instance.CreateBallItem(skinId, id, total);
        item.transform.localScale = foodScale;
        item.transform.position = pos + newFoodLocation;
        // 食物数量
        item.Value = value;
        item.Code = code;
        item.SetValueVisible(visible);
        return item;
    }

    /// <summary>
    /// Row-data food uses the factory's default ball item at pos + foodLocation and takes its count
    /// from the cell, which LoadRowData sets between 1 and 5.
    /// </summary>
    BallItem CreateFood(int code, Vector3 pos, RowData cellData)
    {
        BallItem item = BallItemFactory.Instance.CreateBallItem();
        item.transform.localScale = foodScale;
        item.transform.position = pos + foodLocation;
        // 食物数量
        item.Value = cellData.value;
        item.Code = code;
        return item;
    }

    /// <summary>
    /// Bars are offset by wallPosition, with the defaults half a lane to the right and 1.5 forward
    /// of the cell.
    /// </summary>
    Bar CreateWall(int code, Vector3 pos)
    {
        Bar item = BarFactory.Instance.CreateBar();
        item.transform.localScale = wallScale;
        item.transform.position = pos + wallPosition;
        item.Code = code;
        return item;
    }

    /// <summary>
    /// Resets the row threshold and stops any fury before restarting the generator; the map itself
    /// is not rebuilt here.
    /// </summary>
    public void ResetGame()
    {
        selectNum = 0;
        countForAddCube = 11;
        FuryManager.Instance.StopFury();
        Initdata();
        MessageHandler.Instance.notify(Message.TOGGLE_SCORE, true);
    }

    /// <summary>
    /// Chooses how many block lines, from barragePeriodMin to barragePeriodMax inclusive thanks to
    /// the + 1 on the int Random.Range, come between barrages. The counter is one higher because
    /// each block line decrements it before checking: with 2 chosen it is 3, two block lines bring
    /// it to 1, and the third reaches 0 and is a barrage.
    /// </summary>
    private void SelectNextBarrage()
    {
        currentBlockLineCountBetweenBarrage = UnityEngine.Random.Range(barragePeriodMin, barragePeriodMax + 1);
        blockLineRemainingBeforeNextBarrage = currentBlockLineCountBetweenBarrage + 1;
    }

    private void SelectNextIntervalHeight()
    {
        SelectNextIntervalHeight(UnityEngine.Random.Range(intervalHeightMin, intervalHeightMax + 1));
    }
    /// <summary>
    /// Same off-by-one: height 3 sets the counter to 4, giving three interval lines and a block
    /// line on the fourth.
    /// </summary>
    private void SelectNextIntervalHeight(int height)
    {
        currentIntervalHeight = height;
        lineRemainingBeforeNextBlockLine = currentIntervalHeight + 1;
    }

    public void ResetTimer()
    {
        elapsedTimeWithoutOption = 0;
    }

    /// <summary>
    /// Restarts the generator: it empties the look-ahead buffer, enters the starting phase with its
    /// interval height, resets the fury count and barrage counters, and draws
    /// startingPhaseNum.ballCount distinct cells from an intervalHeight × column grid for the
    /// starting balls, which with the defaults is 3 of 25 cells.
    /// </summary>
    public void Initdata()
    {
        m_data.Clear();
        ResetTimer();
        currentLine = 0;
        SelectNextIntervalHeight(startingPhaseNum.intervalHeight);
        startingPhase = true;
        secondPhase = false;
        furyCount = 0;
        // A barrage counter of 0 makes the first block line after the starting interval a barrage,
        // because that line drops it to -1.
        blockLineRemainingBeforeNextBarrage = 0;
        currentBlockLineCountBetweenBarrage = 0;
        int ballCount = startingPhaseNum.ballCount;
        int intervalHeight = startingPhaseNum.intervalHeight;
        List<Coordinates> possibleCoordinates = new List<Coordinates>();
        for (int i = 0; i < intervalHeight; i++)
        {
            for (int j = 0; j < column; j++)
            {
                possibleCoordinates.Add(new Coordinates(i, j));
            }
        }

        startingPhaseBallCoordinates.Clear();
        for (int i = 0; i < ballCount; i++)
        {
            // Removing each picked cell keeps the picks distinct; once the list is empty, Range(0,
            // 0) returns 0 and the indexing throws.
            int coordinatesIndex = UnityEngine.Random.Range(0, possibleCoordinates.Count);
            Coordinates coordinates = possibleCoordinates[coordinatesIndex];
            startingPhaseBallCoordinates.Add(coordinates);
            possibleCoordinates.RemoveAt(coordinatesIndex);
        }
    }

    /// <summary>
    /// After this the list is empty and belongs to the pool; any other reference to it sees the
    /// cleared list.
    /// </summary>
    void DestroyRowData(List<RowData> row)
    {
        row.Clear();
        _rowDataPool.Push(row);
    }

    public List<RowData> CreateRowData()
    {
        if (_rowDataPool.Count > 0)
        {
            return _rowDataPool.Pop();
        }

        return new List<RowData>();
    }

    /// <summary>
    /// Tops the buffer up to two rows, then removes and returns the oldest, so the first call
    /// generates two rows and later calls one each. The line where lineRemainingBeforeNextBlockLine
    /// reaches 0 is a block line and also counts down to the next barrage. The returned list comes
    /// from the pool and is handed back by CreateRowBlock.
    /// </summary>
    public List<RowData> LoadRowData()
    {
        if (m_data.Count < 2)
        {
            for (int i = m_data.Count; i < 2; i++)
            {
                List<RowData> row = CreateRowData();
                bool isBlockLine = false;
                bool isBarrageLine = false;
                bool isPreBlockLine = false;

                {
                    --lineRemainingBeforeNextBlockLine;
                    // isPreBlockLine covers both the line before a block line and the block line
                    // itself; walls stop continuing on those lines.
                    if (lineRemainingBeforeNextBlockLine <= 1)
                    {
                        isPreBlockLine = true;
                    }
                    else
                    {
                        isPreBlockLine = false;
                    }

                    if (lineRemainingBeforeNextBlockLine <= 0)
                    {
                        isBlockLine = true;
                        SelectNextIntervalHeight();

                        --blockLineRemainingBeforeNextBarrage;
                        if (blockLineRemainingBeforeNextBarrage <= 0)
                        {
                            isBarrageLine = true;
                            SelectNextBarrage();
                        }
                    }
                }

                blockLanes.Clear();
                // Lanes are picked only for ordinary block lines; each pick removes itself and its
                // neighbours from freeLanes, so chosen lanes are never adjacent. With 5 lanes at
                // most 3 fit (0, 2 and 4), and the loop stops early once no lane is free.
                if (isBlockLine && !isBarrageLine)
                {
                    int blockLineCount = UnityEngine.Random.Range(blockLineCountMin, blockLineCountMax + 1);
                    freeLanes.Clear();
                    for (int j = 0; j < column; ++j)
                    {
                        freeLanes.Add(j);
                    }
                    for (int j = 0; j < blockLineCount; ++j)
                    {
                        int index = UnityEngine.Random.Range(0, freeLanes.Count);
                        int position = freeLanes[index];
                        blockLanes.Add(position);
                        freeLanes.RemoveAt(index);
                        freeLanes.Remove(position - 1);
                        freeLanes.Remove(position + 1);
                        if (freeLanes.Count <= 0)
                        {
                            break;
                        }
                    }
                }

                // A barrage blocks every lane, but one random lane gets the capped value below.
                int forceBarrierIndex = -1;
                bool isForceBlockLine = false;
                if (isBarrageLine)
                {
                    forceBarrierIndex = UnityEngine.Random.Range(0, column);
                }
                else if (isBlockLine)
                {
                    // Capped block lines are the first after a barrage and the last before the
                    // next one. After SelectNextBarrage picks 2 the counter is 3: the first block
                    // line brings it to 2, so 2 - 2 = 0, and the second brings it to 1.
                    if (blockLineRemainingBeforeNextBarrage == 1
                        || (currentBlockLineCountBetweenBarrage - blockLineRemainingBeforeNextBarrage) == 0)
                    {
                        isForceBlockLine = true;
                    }
                }

                for (int blockIndex = 0; blockIndex < column; blockIndex++)
                {
                    RowData r = new RowData(DATATYPE.NONE, 0);
                    // A wall or block-with-wall in the same lane of the previous buffered row
                    // continues as a plain wall, overriding every other content for this cell,
                    // until a line flagged isPreBlockLine; the first row of an empty buffer has no
                    // previous row to read.
                    if ((i - 1) >= 0
                        && (m_data[i - 1][blockIndex].flag == DATATYPE.WALL
                            || m_data[i - 1][blockIndex].flag == DATATYPE.BLOCKWALL)
                        && !isPreBlockLine)
                    {
                        r.flag = DATATYPE.WALL;
                        r.value = 0;
                        row.Add(r);
                        continue;
                    }

                    bool blockRiver = false;
                    bool ballRiver = false;
                    // Content by phase: barrage lines put blocks in every lane; starting-phase
                    // lines put balls only at the drawn coordinates; normal lines put blocks on
                    // blockLanes and balls elsewhere with intervalBallProbability. Second-phase
                    // lines get neither, including the block line that ends the phase, which still
                    // counts toward the next barrage.
                    if (isBarrageLine)
                    {
                        blockRiver = true;
                    }
                    else if (startingPhase)
                    {
                        if (startingPhaseBallCoordinates.Contains(new Coordinates(currentLine, blockIndex)))
                        {
                            ballRiver = true;
                        }
                    }
                    else if (!secondPhase)
                    {
                        if (isBlockLine)
                        {
                            if (blockLanes.Contains(blockIndex))
                            {
                                blockRiver = true;
                            }
                            else if (UnityEngine.Random.Range(0f, 1f) <= intervalBallProbability)
                            {
                                ballRiver = true;
                            }
                        }
                        else
                        {
                            float randomInterval = UnityEngine.Random.Range(0f, 1f);
                            if (randomInterval <= intervalBallProbability)
                            {
                                ballRiver = true;
                            }
                        }
                    }

                    if (blockRiver)
                    {
                        int minBlockCount = minBlockValue;
                        int maxBlockCount = maxBlockValue;
                        // The limit is the ball count minus the factor, truncated, since the
                        // multiplication binds first: 12 balls with factor 0.5 give (int)11.5 =
                        // 11, so values are drawn from 1 to 11, and no snake or no balls give 4.
                        // With 1 ball the limit is 0, maxBlockCount becomes 0 and the cell stays
                        // empty.
                        if ((isBarrageLine && forceBarrierIndex == blockIndex) || isForceBlockLine || startingPhase)
                        {
                            float valueFactor = isForceBlockLine ? minFirstAndLastBlockLineValueFactor : minBarrageBlockValueFactor;
                            List<Ball> balls = SnakeManager.Instance.GetPlayerSnake() != null ? SnakeManager.Instance.GetPlayerSnake().Balls : null;
                            int valueLimit = balls == null || balls.Count == 0 ? 4 : (int)(balls.Count - 1f * valueFactor);
                            minBlockCount = Mathf.Min(minBlockCount, valueLimit);
                            maxBlockCount = Mathf.Min(maxBlockCount, valueLimit);
                        }

                        if (maxBlockCount > 0)
                        {
                            int blockValue;
                            // furyCount 2 gives 25 + 2 × 5 = 35, clamped to [25, 50]. A fury block
                            // needs no active fury, no starting phase, a value within this lane's
                            // maximum, furyOptionPeriod seconds since the last special block, and
                            // no other fury block present.
                            int furyValue = (int)Mathf.Clamp(startFuryValueMin + furyCount * startFuryValueIncreaseStep, startFuryValueMin, startFuryValueMax);
                            bool isFuryBlock = !m_isfuryState && !startingPhase
                                && (furyValue <= maxBlockCount)
                                && (elapsedTimeWithoutOption >= furyOptionPeriod)
                                && (!Block.furyExist);
                            if (isFuryBlock)
                            {
                                // Only in review mode outside the guide is the special block drawn
                                // evenly from star, bomb and magnet; otherwise it is a star.
                                if (InReview && !beginnerGuideManager.IsGuiding)
                                {
                                    switch (UnityEngine.Random.Range(0, 3))
                                    {
                                        case 0:
                                            r.flag = DATATYPE.STARBLOCK;
                                            break;
                                        case 1:
                                            r.flag = DATATYPE.BOMBBLOCK;
                                            break;
                                        case 2:
                                            r.flag = DATATYPE.MAGNETBLOCK;
                                            break;
                                    }
                                }
                                else
                                {
                                    r.flag = DATATYPE.STARBLOCK;
                                }
                                r.value = furyValue;

                                ResetTimer();
                            }
                            else
                            {
                                blockValue = UnityEngine.Random.Range(minBlockCount, maxBlockCount + 1);
                                if (
                                    SnakeManager.Instance.GetPlayerSnake() != null
                                    && SnakeManager.Instance.GetPlayerSnake().Balls.Count > 0
                                )
                                {
                                    // Near the start, values shrink with distance: a draw of 30 at
                                    // z 75 with the default 150 becomes 15, and anything below 1
                                    // becomes 1.
                                    if (SnakeManager.Instance.GetPlayerSnake().MainBall.transform.position.z < m_NormalValueNeedDistance)
                                    {
                                        blockValue = (int)(blockValue * (SnakeManager.Instance.GetPlayerSnake().MainBall.transform.position.z / m_NormalValueNeedDistance));
                                        if (blockValue < 1)
                                        {
                                            blockValue = 1;
                                        }
                                    }
                                }
                                r.flag = DATATYPE.BLOCK;
                                r.value = blockValue;
                            }
                        }
                    }

                    bool ballFlag = false;
                    bool barFlag = false;

                    if (ballRiver && !secondPhase)
                    {
                        ballFlag = true;
                    }
                    // Bars appear only on ordinary block lines outside both opening phases, never
                    // in the last lane, with probability barProbability.
                    if (isBlockLine && !startingPhase && !secondPhase && blockIndex < column - 1 && UnityEngine.Random.Range(0f, 1f) <= barProbability)
                    {
                        barFlag = true;
                    }

                    // Ball plus bar gives plain food in lane 0 and food with a wall in other
                    // lanes; food counts are 1 to 5.
                    if (ballFlag && barFlag)
                    {
                        if (blockIndex == 0)
                        {
                            r.flag = DATATYPE.FOOD;
                            r.value = UnityEngine.Random.Range(1, 6);
                        }
                        else
                        {
                            r.flag = DATATYPE.WALLFOOD;
                            r.value = UnityEngine.Random.Range(1, 6);
                        }
                    }
                    else if (ballFlag && !barFlag)
                    {
                        r.flag = DATATYPE.FOOD;
                        r.value = UnityEngine.Random.Range(1, 6);
                    }
                    else if (!ballFlag && barFlag)
                    {
                        // A bar alone turns a block outside lane 0 into BLOCKWALL, leaves star
                        // blocks and lane-0 blocks as they are, and replaces any other content,
                        // including empty cells and bomb or magnet blocks, with a plain wall.
                        if (r.flag != DATATYPE.STARBLOCK && !(blockIndex == 0 && r.flag == DATATYPE.BLOCK))
                        {
                            if (blockIndex != 0 && r.flag == DATATYPE.BLOCK)
                            {
                                r.flag = DATATYPE.BLOCKWALL;
                            }
                            else
                            {
                                r.flag = DATATYPE.WALL;
                                r.value = 0;
                            }
                        }
                    }
                    row.Add(r);
                }
                m_data.Add(row);
                ++currentLine;

                // Phase changes take effect from the next line: the starting barrage switches to
                // the second phase with its own interval height, and the second phase ends once a
                // block line has been produced.
                if (startingPhase)
                {
                    if (isBarrageLine)
                    {
                        startingPhase = false;
                        secondPhase = true;
                        SelectNextIntervalHeight(secondPhaseNum.intervalHeight);
                    }
                }
                else if (secondPhase)
                {
                    if (isBlockLine)
                    {
                        secondPhase = false;
                    }
                }
            }
        }

        List<GameManager.RowData> oldestRow = m_data[0];
        m_data.RemoveAt(0);
        return oldestRow;
    }

    private void SetupPlatform()
    {
        _market = "apple";
        _platform = "1";
    }

    public string Market
    {
        get
        {
            return _market;
        }

        set
        {
            _market = value;
        }
    }

    public string Platform
    {
        get
        {
            return _platform;
        }

        set
        {
            _platform = value;
        }
    }

    public string VersionCode
    {
        get
        {
            return _versionCode;
        }

        set
        {
            _versionCode = value;
        }
    }

    public int AppId
    {
        get
        {
            return _appId;
        }
        set
        {
            _appId = value;
        }
    }

    /// <summary>
    /// Revival is allowed while this run's revival count is below AdManager's ReliveTime;
    /// RebornSuccess raises the count and ResetRebornTime clears it.
    /// </summary>
    public bool CanReborn()
    {
        return _currentRebornTime < AdManager.GetInstance().ReliveTime;
    }

    public void RebornSuccess()
    {
        _currentRebornTime++;
    }

    public void BombBlockTriggered()
    {
        Stack<MapNode>[] nodeLines = _ToBeRestoreList.ToArray();
        for (var i = 0; i < nodeLines.Length; i++)
        {
            if (i > 8 && i <= 15)
            {
                var nodes = nodeLines[i].ToArray();
                for (int j = 0; j < nodes.Length; j++)
                {
                    if (nodes[j]._block)
                    {
                        nodes[j]._block.CubeBroken();
                    }
                }
            }
        }
    }

    public void ToggleItems(params object[] objs)
    {
        if (objs == null)
        {
            return;
        }
        if (objs.Length != 1)
        {
            return;
        }
        bool isHide = (bool)objs[0];
    }

    /// <summary>
    /// Returns every block, wall and food object in the queued lines through DestroyPoolInstance
    /// and unregisters the blocks from blocksInSight; fury blocks also release their flash block
    /// and clear Block.furyExist. The nodes and lines stay in _ToBeRestoreList with their
    /// references, and mapInfos is left unchanged.
    /// </summary>
    public void RecycleAllItems(params object[] objs)
    {
        Debug.LogWarning("torlatia debug:RecycleAllItems");
        Stack<MapNode>[] nodeLines = _ToBeRestoreList.ToArray();
        for (var i = 0; i < nodeLines.Length; i++)
        {
            var nodes = nodeLines[i].ToArray();
            for (int j = 0; j < nodes.Length; j++)
            {
                // 将节点回收
                if (nodes[j]._block)
                {
                    nodes[j]._block.DestroyPoolInstance();
                    // 同时将map信息也回收
                    GetInstance().RecycleCurrentBlock(nodes[j]._block.BlockId);
                    if (nodes[j]._block.furyBlock)
                    {
                        if (nodes[j]._block.flashBlock != null)
                        {
                            nodes[j]._block.flashBlock.DestroyPoolInstance();
                            nodes[j]._block.flashBlock = null;
                        }
                        Block.furyExist = false;
                    }
                }
                if (nodes[j]._wall)
                {
                    nodes[j]._wall.DestroyPoolInstance();
                }
                if (nodes[j]._food)
                {
                    nodes[j]._food.DestroyPoolInstance();
                }
            }
        }
    }

    /// <summary>
    /// The delta may be negative. The total is saved and TOTAL_COIN_CHANGED sent only when the
    /// result is not negative: 30 with a delta of -50 leaves -20 in memory, unsaved and
    /// unannounced.
    /// </summary>
    public void ChangeCoin(int deltaCoin)
    {
        _totalCoin += deltaCoin;
        if (_totalCoin >= 0)
        {
            PlayerPrefs.SetInt("TotalCoin", _totalCoin);
            MessageHandler.Instance.notify(Message.TOTAL_COIN_CHANGED);
        }
    }

    public void ResetScene()
    {
        mainCamera.transform.position = new Vector3(0, 6, 10);
        mainCamera.transform.rotation = Quaternion.Euler(new Vector3(46, 0, 0));
        _directionLight.transform.rotation = Quaternion.Euler(new Vector3(45, 45, 0));
    }

    public void SetSkinScene()
    {
        _directionLight.transform.rotation = Quaternion.Euler(new Vector3(68, 289, 306));
    }

    /// <summary>
    /// Turns the player snake's magnet on and schedules it off through DelayToCall with a delay of
    /// 8; the snake is looked up again when the callback runs.
    /// </summary>
    public void MagnetBlockTriggered()
    {
        SnakeManager.Instance.GetPlayerSnake().SetMagnetic(true);
        DelayToInvoke.GetInstance().DelayToCall(delegate ()
        {
            SnakeManager.Instance.GetPlayerSnake().SetMagnetic(false);
        }, 8);

    }

    /// <summary>
    /// Each bought skin adds 50 to the base price: after 3 purchases the cost is Constant.SKIN_COST
    /// + 150.
    /// </summary>
    public int GetCurrentLotteryCost()
    {
        int tempBuySkinTime = GetInstance().BuySkinTime;
        return Constant.SKIN_COST + tempBuySkinTime * 50;
    }

    public void ResetRebornTime()
    {
        _currentRebornTime = 0;
    }

    /// <summary>
    /// A new challenge restarts the persisted game count; both setters save PlayerPrefs at once.
    /// </summary>
    private void OnChallengeSwitch(params object[] args)
    {
        IsNewChallenge = true;
        ChallengeGameCountForComplete = 0;
    }

    /// <summary>
    /// Expects args[0] and args[1] to hold boxed ints; reports the challenge index together with
    /// the game count stored so far.
    /// </summary>
    private void OnChallengeReward(params object[] args)
    {
        int index = (int)args[0];
        int selectedIndex = (int)args[1];
        Network.Instance.ReportChallengeComplete(index, ChallengeGameCountForComplete);
    }

    /// <summary>
    /// Going to the background stamps the end time and reports play time; coming back stamps a new
    /// begin time for the next report.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            _endTime = TimeUtil.GetTimeStamp().ToString();
            Network.Instance.ReportGameTime();
        }
        else
        {
            _beginTime = TimeUtil.GetTimeStamp().ToString();
            if (!IsMainLandUser())
            {
                BaseTenjin tenjin = Tenjin.getInstance(Configs.Instance.TENJIN_APP_ID);
                tenjin.Connect();
            }
        }
    }
}
