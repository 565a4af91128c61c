/*
 * Drives the start, guide and game-over screens, and reads single-pointer input for the player's
 * snake. GameStart finds or creates the start panel; StartUITrue then destroys it, resumes play,
 * broadcasts GAME_START and creates the player snake. GameOver pauses the game, and ShowOverUIGo
 * fills in the score panel and saves a new high score. GuideAnimation keeps its latest instance in
 * a static field for GetInstance. MyTouchController picks mouse or finger input by platform at
 * Start, polls it each frame to track the press and current positions, and forwards each new press
 * to the player snake's main ball; a TOGGLE_SNAKE_SWIPE message can switch the polling off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Scripts.Core.Message;
using UnityEngine;
using UnityEngine.UI;

public class GuideAnimation : MonoBehaviour
{
    public GameObject GameStartUI;
    public GameObject GameOverUI;
    public RectTransform GameOverParent;
    public Text scoreText;
    public Text highScoreText;
    public Text title;
    public Button reStartBtn;
    private bool isGuide = false;
    public bool isShowGameOverUI = false;
    public float time = 4f;

    /// <summary>
    /// Holds the most recently awakened instance. A second Awake logs an error but still replaces
    /// the first, so GetInstance returns the newer one.
    /// </summary>
    private static GuideAnimation instance = null;

    private void Awake()
    {
        if (instance)
        {
            Debug.LogError("Constructor twice!!!");
        }

        instance = this;

        // 玩游戏的状态
        PlayerPrefs.SetInt("FirstStartGame", PlayerPrefs.GetInt("FirstStartGame", 1));
    }

    public static GuideAnimation GetInstance()
    {
        return instance;
    }

    // Use this for initialization
    void Start()
    {
        // Clears the global game-over flag and the score each time this component starts.
        GameManager.m_globalIsGameOver = false;
        GameManager.score = 0;
    }

    IEnumerator DelayRestartGame()
    {
        yield return new WaitForSeconds(time);
        
    }

    /// <summary>
    /// Called when play begins from the start panel. The panel object is destroyed here, so
    /// GameStart must find or recreate it before the next round.
    /// </summary>
    public void StartUITrue()
    {
        isGuide = false;
        SoundManager.GetInstance().PlayStartAudio();
        Destroy(GameStartUI);
        GameManager.GetInstance().moving_Speed = 3.66f;
        GameManager.GetInstance().cameraGo = true;
        GameManager.ResumeGame(true);
        
        // The start message goes out before the player snake is created below.
        MessageHandler.Instance.notify(Messages.GAME_START);

        GameManager.GetInstance().IsNewChallenge = false;
        GameManager.GetInstance().SingleGameTime = 0f;

        if (GameManager.GetInstance().GameMode == GameMode.Single)
        {
            SnakeManager.Instance.CreatePlayerSnake(Vector3.zero, 5, true);
        }
        else
        {
            SnakeManager.Instance.CreatePlayerSnake(Vector3.zero, 5, true);
        }
    }
    
    public void DoGuideLogic()
    {
        // The key defaults to 1 and Awake writes back its current value, so the guide window shows
        // on every call until NoviceGuideAnimation saves 0 after all its tips have been seen.
        var guide = PlayerPrefs.GetInt("FirstStartGame", 1);
        if (guide == 1)
        {
            WindowManager.Instance.ShowGuideUI();
        }
    }


    public void StartUIFalse()
    {
        // Resets game state first, then brings back the start panel through GameStart.
        GameManager.GetInstance().ResetGame();
        GameStart();
    }

    public void GameStart()
    {
        isGuide = true;
        // The panel is looked up by its hierarchy path and only created when missing. It is then
        // looked up again so GameStartUI refers to the live object, or is null if nothing exists
        // at that path.
        if (GameObject.Find("UI_Canvas/GameStartUI") == null)
        {
            WindowManager.Instance.ShowStartUI();
        }
        GameStartUI = GameObject.Find("UI_Canvas/GameStartUI");

    }
    
    public void GameOver()
    {
        isShowGameOverUI = true;
        // The game is paused before the panel appears, and isShowGameOverUI stays true afterwards.
        GameManager.PauseGame();
        
        
        ShowOverUIGo();
    }
    
    public void ShowOverUIGo()
    {
        WindowManager.Instance.ShowOverUI();
        // Every element is found by a fixed path under UI_Canvas, so ShowOverUI must have built
        // the panel with exactly these names; if one is missing, GameObject.Find returns null and
        // the GetComponent call on it throws.
        GameOverUI = GameObject.Find("UI_Canvas/GameOverUI");
        title = GameObject.Find("UI_Canvas/GameOverUI/gameoverParent/Title").GetComponent<Text>();
        scoreText = GameObject.Find("UI_Canvas/GameOverUI/gameoverParent/Score").GetComponent<Text>();
        highScoreText = GameObject.Find("UI_Canvas/GameOverUI/gameoverParent/HighScore").GetComponent<Text>();
        GameOverParent = GameObject.Find("UI_Canvas/GameOverUI/gameoverParent").GetComponent<Image>().rectTransform;
        reStartBtn = GameObject.Find("UI_Canvas/GameOverUI/gameoverParent/Play").GetComponent<Button>();

        scoreText.text = GameManager.score + "";
        var highestScore = PlayerPrefs.GetInt("HighestScore", 0);
        // Only a strictly higher score is stored, reported through GameCenterManager and uploaded.
        // Example: a score of 12 with a saved 10 writes and shows 12; a score of 10 with a saved
        // 10 leaves the record and shows 10.
        if (GameManager.score > highestScore)
        {
            PlayerPrefs.SetInt("HighestScore", GameManager.score);
            GameCenterManager.Instance.ReportScore(GameManager.score);
            Network.Instance.UploadBestScore(GameManager.score);
            highScoreText.text = "记录" + GameManager.score;
        }
        else
        {
            highScoreText.text = "记录" + highestScore;
        }
        
        // DOTween slides the panel's local Y to 0 over one second, starting from wherever the
        // panel was placed.
        GameOverParent.DOLocalMoveY(0, 1f);

    }

}
/// <summary>
/// 自定义触屏事件控制
/// </summary>
public class MyTouchController : MonoBehaviour {

    /// <summary>
    /// 手指的起始滑动坐标
    /// </summary>
    private Vector2 startTouchPosition;
    /// <summary>
    /// Screen position captured by the press that started the current touch; dragging does not
    /// change it.
    /// </summary>
    public Vector2 StartTouchPosition { get { return startTouchPosition; } }
    /// <summary>
    /// 手指现在的触碰坐标
    /// </summary>
    private Vector2 currentTouchPosition;
    /// <summary>
    /// Follows the pointer every frame while touched, including the frame in which the touch ends.
    /// </summary>
    public Vector2 CurrentTouchPosition { get{ return currentTouchPosition; } }

    public System.Action onDown;


    /// <summary>
    /// 是否触碰中
    /// </summary>
    public bool touched = false;
    private Vector3 lastStartPos;
    /// <summary>
    /// Keeps its value between frames, so on frames with no fingers FingerTouch re-reads the last
    /// stored touch.
    /// </summary>
    private Touch curTouch;
    private bool hasStart = false;

    public TOUCHTYPE currentTouchType;
    public bool isDebug = true;

    // Use this for initialization
	void Start () {
        MessageHandler.Instance.addListener<bool>(Messages.TOGGLE_SNAKE_SWIPE, ToggleSnakeSwipe);

        // On platforms other than the listed phones and editors, currentTouchType keeps its
        // existing value.
        checkTouchType();
    }

	public void checkTouchType()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                currentTouchType = TOUCHTYPE.FINGER;
                break;
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.OSXEditor:
                currentTouchType = TOUCHTYPE.MOUSE;
                break;
        }
    }

	// Update is called once per frame
	void Update () {
        if(_touchEnabled)
        {
            UpdateTouchState();
        }
    }

    // bool is a flag to turn off snake swipe
    // e.g: showing up the pickerUI before game start
    public bool _touchEnabled = true;

    public void ShowDebugLog(string msg)
    {
        if (isDebug)
        {
            Debug.Log(msg);
        }
    }

    /// <summary>
    /// Expects a bool as the first argument, and a call with no arguments is ignored. Turning input
    /// off during a touch clears touched and runs EndTouch, so the pointer is not left pressed
    /// while polling is stopped.
    /// </summary>
    private void ToggleSnakeSwipe(params object[] objs)
    {
        if (objs.Length < 1)
            return;

        _touchEnabled = (bool)objs[0];

        if(!_touchEnabled && touched)
        {
            touched = false;
            EndTouch();
        }
    }

    public void OnDestroy()
    {
        MessageHandler.Instance.removeListener<bool>(Messages.TOGGLE_SNAKE_SWIPE, ToggleSnakeSwipe);
    }
    
    public void StartTouch()
    {
        ShowDebugLog("start touch");
        // Both the player snake and its main ball are null-checked before OnDown is forwarded.
        if (SnakeManager.Instance.GetPlayerSnake() != null && 
            SnakeManager.Instance.GetPlayerSnake().MainBall != null)
        {
            SnakeManager.Instance.GetPlayerSnake().MainBall.movementController.OnDown();
        }
    }

    public void EndTouch()
    {
        ShowDebugLog("end touch");
    }

    public void MoveTouch()
    {
        ShowDebugLog("move touch");
    }

    public void StayTouch()
    {
        ShowDebugLog("stay touch");
    }



    private void UpdateTouchState()
    {
        if(currentTouchType == TOUCHTYPE.FINGER)
        {
            FingerTouch();
        }
        else if(currentTouchType == TOUCHTYPE.MOUSE)
        {
            MouseTouch();
        }
    }

    /// <summary>
    /// If the button is pressed and released in the same frame, touched is set and then cleared, so
    /// StartTouch and EndTouch both run in that frame.
    /// </summary>
    private void MouseTouch()
    {
        if(Input.GetMouseButtonDown(0))
        {
            touched = true;
            StartTouch();
            startTouchPosition = Input.mousePosition;
            currentTouchPosition = Input.mousePosition;
        }

        if(Input.GetMouseButtonUp(0))
        {
            touched = false;
            EndTouch();
        }

        if(touched)
        {
            currentTouchPosition = Input.mousePosition;
        }
    }

    private void FingerTouch()
    {
        if (Input.touchCount > 0)
        {
            curTouch = Input.GetTouch(0);
        }

        //单点触屏按下
        if (curTouch.phase == TouchPhase.Began)
        {
            // A Began phase that arrives while already touched is ignored, so the start position
            // stays at the first press.
            if(!touched)
            {
                startTouchPosition = curTouch.position;
                currentTouchPosition = curTouch.position;
                touched = true;
                StartTouch();
            }
        }

        if(touched)
        {
            //触碰结束
            if(curTouch.phase == TouchPhase.Ended ||
               curTouch.phase == TouchPhase.Canceled)
            {
                // Ended and Canceled both close the touch in the same way.
                touched = false;
                EndTouch();
            }
                //单点触屏在屏幕上移动
            else if (curTouch.phase == TouchPhase.Moved)
            {
                MoveTouch();
            }
                //单点触屏在屏幕上保持不动
            else if (curTouch.phase == TouchPhase.Stationary)
            {
                StayTouch();
            }

            currentTouchPosition = curTouch.position;
        }
    }
}
