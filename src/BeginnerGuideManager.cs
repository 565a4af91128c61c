/*
 * Runs the first-play tutorial. Init loads the stored done flag, and SyncBeginnerInfoFromServer
 * reconciles it with the server. StartGuideBeginner fills a queue of four phases and switches the
 * game into a single-player setup with a fixed snake speed. The game loop then calls Update, which
 * drives the phase at the head of the queue and moves on to the next as each one finishes.
 * AbortGuide undoes the setup by restoring the game mode and snake speeds saved at start, and
 * SetGuideDone records completion both locally and on the server.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Scripts.Core.Message;

public class BeginnerGuideManager
{
    /// <summary>
    /// Snake start point; the camera is placed 6 units behind it on z, so z 25 puts the camera at z
    /// 19.
    /// </summary>
    private static readonly Vector3 initPosition = new Vector3(0, BeginnerGuideUtility.snakeInitY, 25);

    //引导开始时初始库存数量
    private const int initBallCount = 4;

    //自动加块的触发数量
    private const int targetCountForAdd = 18;

    /// <summary>
    /// Applied as both the vertical speed and its maximum during the guide, so the snake moves at a
    /// fixed 4.5.
    /// </summary>
    private const float targetSpeed = 4.5f;

    /// <summary>
    /// Mirrors the persisted done flag; it is loaded in Init and updated by the server sync or
    /// SetGuideDone.
    /// </summary>
    private bool _hasDone;

    /// <summary>
    /// True from StartGuideBeginner until AbortGuide; Update does nothing while it is false.
    /// </summary>
    private bool _isGuiding;

    private Queue<BeginnerGuidePhase> _guidePhaseQueue = new Queue<BeginnerGuidePhase>();

    /// <summary>
    /// Captured in StartGameForBeginnerGuide and written back by AbortGuide; they hold their
    /// default values until the guide has been started.
    /// </summary>
    private float _originalVerticalSpeed;
    private float _originalVerticalSpeedMax;
    private GameMode _originalGameMode;

    public BeginnerGuideManager()
    {
    }

    //冗余,属性可能会用来做额外处理
    public bool HasDone
    {
        get { return _hasDone; }
    }

    //冗余,属性可能会用来做额外处理
    public bool IsGuiding
    {
        get { return _isGuiding; }
    }

    //INITALIZE

    public void Init()
    {
        // SyncBeginnerInfoFromServer compares the server flag against this value, so Init is
        // expected to run first.
        _hasDone = BeginnerGuideUtility.HasBeginnerGuideDone();
        _isGuiding = false;
    }

    //通过服务器信息同步一些引导信息
    public void SyncBeginnerInfoFromServer(bool hasDoneInServer)
    {
        //没有标记过,但服务器已经标记过,以服务器为准
        if (hasDoneInServer && !_hasDone)
        {
            // The server says done but the local flag does not, so the server wins and the flag is
            // persisted; when both flags agree, neither branch runs and nothing changes.
            _hasDone = true;
            BeginnerGuideUtility.SetBeginnerGuideHasDone();
        }
        else if (!hasDoneInServer && _hasDone)
        {
            //标记过,但服务器未标记,则以本地为准.通知服务器修改
            Network.Instance.UploadBeginnerGuideDone(null);
        }
    }

    //开始引导
    public void StartGuideBeginner()
    {
        // Clearing first makes a repeated start replace any leftover phases instead of appending
        // to them; phases run in the order they are enqueued.
        _guidePhaseQueue.Clear();
        //阶段1:滑动
        _guidePhaseQueue.Enqueue(new MovePhase());

        //阶段2. 转变形状
        _guidePhaseQueue.Enqueue(new BlockPhase());

        //阶段3(重要奖励):拿个双倍红星得分
        _guidePhaseQueue.Enqueue(new StarBlockPhase());

        //阶段4(收尾工作): 全面结束指引
        _guidePhaseQueue.Enqueue(new GuideDonePhase());

        // Set before the game is started so that Update drives the first phase the next time the
        // game loop calls it.
        _isGuiding = true;

        //停下自动触发cube的计时器
        GameManager.GetInstance().challengeManager.Release();

        StartGameForBeginnerGuide();
    }

    //游戏的主循环要接手必要的控制操作
    public void Update()
    {
        if (!_isGuiding)
        {
            return;
        }

        if (_guidePhaseQueue.Count == 0)
        {
            return;
        }

        // Several phases can finish in one call: when a phase reports Done, the next one is
        // prepared and, while guiding continues, updated in the same pass, so its OnStart runs
        // without waiting a frame.
        PhaseState ps = PhaseState.Unknown;
        do
        {
            BeginnerGuidePhase gp = _guidePhaseQueue.Peek();

            ps = gp.Update();

            if (ps == PhaseState.Done)
            {
                _guidePhaseQueue.Dequeue();
                // The finished phase is dequeued before CallAfterEnd, so if that callback leads to
                // AbortGuide, Abort reaches the next phase rather than the one that already ended.
                gp.CallAfterEnd();

                //检查指定可能被打断
                if (_isGuiding && _guidePhaseQueue.Count > 0)
                {
                    // _isGuiding is read again because it can change during phase callbacks, for
                    // example through AbortGuide; the next phase only gets CallBeforeStart if
                    // guiding continues.
                    gp = _guidePhaseQueue.Peek();
                    gp.CallBeforeStart();
                }
            }
        } while (ps == PhaseState.Done && _guidePhaseQueue.Count > 0 && _isGuiding);
    }

    public List<GameManager.RowData> LoadRowData()
    {
        // Queue.Peek throws InvalidOperationException on an empty queue, so this is valid only
        // while a phase is pending; the head phase decides the row layout.
        BeginnerGuidePhase gp = _guidePhaseQueue.Peek();

        return gp.LoadRowData();
    }

    public void SetGuideDone()
    {
        //记录下来,以后不再进行引导
        BeginnerGuideUtility.SetBeginnerGuideHasDone();
        // The local flag is stored before the upload, and the upload is passed no callback.
        _hasDone = true;
        //通知服务器,标记玩家已引导过
        Network.Instance.UploadBeginnerGuideDone(null);
    }

    //外部可中断. 用于游戏结束时调用,方便释放资源
    public void AbortGuide()
    {
        // Only the head phase is aborted; later phases were never started and stay queued until
        // the next StartGuideBeginner clears them.
        if (_guidePhaseQueue.Count > 0)
        {
            BeginnerGuidePhase gp = _guidePhaseQueue.Peek();
            gp.Abort();
        }

        _isGuiding = false;

        // Pairs with the Release call made in StartGuideBeginner.
        GameManager.GetInstance().challengeManager.Init();

        //恢复原有的模式
        GameManager.GetInstance().GameMode = _originalGameMode;

        //恢复速度
        SnakeManager.Instance.GetPlayerSnake().BallMovementManager.verticalSpeed = _originalVerticalSpeed;
        // Both speeds come from the values saved at start, so the player snake must still exist at
        // this point.
        SnakeManager.Instance.GetPlayerSnake().BallMovementManager.verticalSpeedMax = _originalVerticalSpeedMax;
    }

    //用于开启单机版游戏,并记录一些调整
    private void StartGameForBeginnerGuide()
    {
        // The previous mode is saved before Single is forced, so that AbortGuide can restore it.
        _originalGameMode = GameManager.GetInstance().GameMode;
        GameManager.GetInstance().GameMode = GameMode.Single;

        SoundManager.GetInstance().PlayStartAudio();
        GameManager.GetInstance().moving_Speed = 3.66f;
        GameManager.GetInstance().cameraGo = true;

        GameManager.ResumeGame(true);
        GameManager.GetInstance().isSkinUIStarted = false;

        //初始化flag
        MessageHandler.Instance.notify(Messages.HIDE_ITEM, true);
        MessageHandler.Instance.notify(Messages.RECYCLE_ITEM);

        GameManager.GetInstance().countForAddCube = targetCountForAdd;

        GameManager.GetInstance().InitEmptyMap();

        //init snake
        SnakeManager.Instance.CreatePlayerSnake(initPosition, initBallCount, false);
        // These are read after CreatePlayerSnake, because the snake is created here, and before
        // the overwrite below; otherwise the saved values would already equal targetSpeed.
        _originalVerticalSpeed = SnakeManager.Instance.GetPlayerSnake().BallMovementManager.verticalSpeed;
        _originalVerticalSpeedMax = SnakeManager.Instance.GetPlayerSnake().BallMovementManager.verticalSpeedMax;

        SnakeManager.Instance.GetPlayerSnake().BallMovementManager.verticalSpeed = targetSpeed;
        SnakeManager.Instance.GetPlayerSnake().BallMovementManager.verticalSpeedMax = targetSpeed;

        //init camera
        Vector3 cameraPos = initPosition;
        // The camera keeps the snake's x and y and sits 6 units behind it on z, giving (0, -0.2,
        // 19).
        cameraPos.z -= 6;
        GameManager.GetInstance().mainCamera.transform.position = cameraPos;

        //隐藏
        MessageHandler.Instance.notify(Messages.TOGGLE_SCORE, false);
        MessageHandler.Instance.notify(Messages.TOGGLE_SNAKE_SWIPE, false);
        WindowManager.Instance.ShowBeginnerGuideUI();
    }
}
