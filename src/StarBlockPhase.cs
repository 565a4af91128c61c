/*
 * Drives the beginner-guide step that introduces star blocks and invincibility. OnStart snapshots
 * ball count and score and subscribes to guide-continue and block-collision messages. OnUpdate
 * then advances an internal state machine from spotting a barrier ahead, through guiding the
 * player at the star row, to waiting out the invincible run. Meanwhile LoadRowData feeds the map
 * one star-block row and later alternating block rows sized from the predicted fury distance. If
 * the snake runs out of balls before invincibility starts, RestoreState rebuilds the star row and
 * respawns the snake in front of it.
 */
using SnakeBalls;
using System.Collections.Generic;
using Scripts.Core.Message;
using UnityEngine;

/// <summary>
/// Phase for show starblock
/// </summary>
public class StarBlockPhase : BeginnerGuidePhase
{
    private const float maxInterval = 1;
    private const int totalGenerateStarBlockCount = 1;
    private const int starBlockValue = 15;
    private const int normalBlockValue = 50;
    private const int normalBlockSpace = 2;
    /// <summary>
    /// Distance in world z before the star row at which RestoreState places both the respawned
    /// snake and the floor.
    /// </summary>
    private const float snakeRebornDistance = 8.0f;
    private const float checkDistance = 10.0f;
    /// <summary>
    /// Added to the predicted row count in PredictBlockLineCount, so block rows stop ten short of
    /// the estimate.
    /// </summary>
    private const int fixPredictCount = -10;

    private enum InternalPhase
    {
        CheckBlock,
        GuideStarBlock,
        CheckInvincible
    }

    private enum CheckBlockPhase
    {
        FirstPhase,
        RebornPhase
    }

    private enum CheckBlockFirstPhase
    {
        FirstTip,
        Collide,
        Break
    }

    private InternalPhase _internalPhase;

    private CheckBlockPhase _checkBlockPhase;

    private CheckBlockFirstPhase _checkBlockFirstPhase;

    private bool _isDone;

    /// <summary>
    /// Set by the message handlers and cleared at the end of every OnUpdate, so a message counts
    /// only for the update that follows it.
    /// </summary>
    private bool _hasContinue;

    private bool _hasCollideBlock;

    private int _generatedStarBlockCount;

    private int _generatedBlockCount;

    private int _totalGeneratedBlockCount;

    private int _barrierLayer;

    private int _currentLine;

    private int _startBallCount;

    private int _startScore;

    /// <summary>
    /// This is the currentMapRow at the moment the star row was generated; RestoreState rebuilds
    /// the row there and places the snake relative to it.
    /// </summary>
    private int _startStarBlockRow;

    /// <summary>
    /// Captured when the first collision is seen and written back to GameManager by RestoreState.
    /// </summary>
    private int _startCountForAddCube;

    private int _startCurrentMapRow;

    private float _lastBlockPosition;

    protected override void OnStart()
    {
        _generatedStarBlockCount = 0;
        _barrierLayer = LayerMask.GetMask("Barrier");
        _internalPhase = InternalPhase.CheckBlock;
        _checkBlockPhase = CheckBlockPhase.FirstPhase;
        _checkBlockFirstPhase = CheckBlockFirstPhase.FirstTip;
        _hasCollideBlock = false;
        _hasContinue = false;
        _isDone = false;

        // Score and ball count are captured before any star row is hit, which gives RestoreState
        // the values to return to.
        StoreState();

        MessageHandler.Instance.addListener(Messages.CONTINUE_BEGINNER_GUIDE, OnContinueBeginngerGuide);
        MessageHandler.Instance.addListener(Messages.COLLIDE_BLOCK, OnCollideBlock);
    }

    protected override PhaseState OnUpdate()
    {
        switch (_internalPhase)
        {
            case InternalPhase.CheckBlock:
                RaycastHit hitInfo;
                // Casts forward from the player's main ball up to checkDistance units against the
                // Barrier layer only; the first hit shows the star tip and starts guiding.
                if (Physics.Raycast(SnakeManager.Instance.GetPlayerSnake().MainBall.transform.position, Vector3.forward, out hitInfo, checkDistance, _barrierLayer))
                {
                    ShowBlockTip();
                    _internalPhase = InternalPhase.GuideStarBlock;
                }
                break;
            case InternalPhase.GuideStarBlock:
                // Losing all balls is checked before fury, so a snake that emptied out returns to
                // the star row even if fury had begun; RestoreState also stops fury.
                if (SnakeManager.Instance.GetPlayerSnake().BallCount <= 0)
                {
                    HideTip();
                    // _internalPhase stays GuideStarBlock, so after the reset these checks run
                    // again against the rebuilt row, while RebornPhase makes
                    // UpdateGuideStarBlockPhase do nothing.
                    _checkBlockPhase = CheckBlockPhase.RebornPhase;
                    RestoreState();
                    ShowRebornTip();
                }
                else if (FuryManager.Instance.FuryInProgress)
                {
                    HideTip();
                    _internalPhase = InternalPhase.CheckInvincible;
                    _currentLine = 0;
                    ShowInvincibleTip();
                    // The block row count is predicted once, when fury starts, from the snake's
                    // current speed and position.
                    _totalGeneratedBlockCount = PredictBlockLineCount();
                    _generatedBlockCount = 0;
                    _lastBlockPosition = float.PositiveInfinity;
                }
                else
                {
                    UpdateGuideStarBlockPhase();
                }
                break;
            case InternalPhase.CheckInvincible:
                if (!FuryManager.Instance.FuryInProgress)
                {
                    HideInvincibleTip();
                    _isDone = true;
                }
                break;
        }

        _hasCollideBlock = false;
        _hasContinue = false;

        return _isDone ? PhaseState.Done : PhaseState.Running;
    }

    protected override void OnEnd()
    {
        MessageHandler.Instance.removeListener(Messages.CONTINUE_BEGINNER_GUIDE, OnContinueBeginngerGuide);
        MessageHandler.Instance.removeListener(Messages.COLLIDE_BLOCK, OnCollideBlock);
    }

    public override List<GameManager.RowData> LoadRowData()
    {
        // Only one star row is produced, and only during CheckBlock; later requests fall through
        // to the next branch or to the base rows.
        if (_internalPhase == InternalPhase.CheckBlock && _generatedStarBlockCount < totalGenerateStarBlockCount)
        {
            _generatedStarBlockCount++;
            _startStarBlockRow = GameManager.GetInstance().currentMapRow;
            var rowDataList = GameManager.GetInstance().CreateRowData();
            for (var i = 0; i < GameManager.GetInstance().columns; ++i)
            {
                rowDataList.Add(new GameManager.RowData(DATATYPE.STARBLOCK, starBlockValue));
            }
            return rowDataList;
        }

        if (_internalPhase == InternalPhase.CheckInvincible && _generatedBlockCount < _totalGeneratedBlockCount)
        {
            _generatedBlockCount++;
            var rowDataList = GameManager.GetInstance().CreateRowData();
            for (var i = 0; i < GameManager.GetInstance().columns; ++i)
            {
                // Even lines are full rows of blocks worth normalBlockValue and odd lines are
                // empty, so the rows alternate block, gap, block.
                if (_currentLine % 2 == 0)
                {
                    rowDataList.Add(new GameManager.RowData(DATATYPE.BLOCK, normalBlockValue));
                }
                else
                {
                    rowDataList.Add(new GameManager.RowData(DATATYPE.NONE, 0));
                }
            }
            if (_currentLine % 2 == 0)
            {
                _lastBlockPosition = GameManager.GetInstance().currentMapRow;
            }
            _currentLine++;
            return rowDataList;
        }
        return base.LoadRowData();
    }

    private void OnContinueBeginngerGuide(params object[] args)
    {
        _hasContinue = true;
    }

    private void OnCollideBlock(params object[] args)
    {
        _hasCollideBlock = true;
    }

    private int PredictBlockLineCount()
    {
        var v = SnakeManager.Instance.GetPlayerSnake().BallMovementManager.PureVerticalSpeed;
        var d = GameManager.GetInstance().currentMapRow + 1 -
                SnakeManager.Instance.GetPlayerSnake().MainBall.transform.position.z -
                SnakeManager.Instance.GetPlayerSnake().MainBall.Radius;
        // d is currentMapRow + 1 minus the ball's z and radius, and t is the time to cover it at
        // the vertical speed. The fury time left after t, multiplied by the speed, gives the rows
        // returned. Example: speed 10, row 50, z 40 and radius 0.5 give d 10.5 and t 1.05; a fury
        // of 5 leaves 3.95, then 39.5, floor 39, minus 10 gives 29. A result of zero or below
        // produces no block rows.
        var t = d / v;
        var it = FuryManager.Instance.furyDuration - t;
        var res = it * v;
        var floor = Mathf.FloorToInt(res);
        return floor + fixPredictCount;
    }

    /// <summary>
    /// 更新指导星星砖块阶段
    /// </summary>
    private void UpdateGuideStarBlockPhase()
    {
        switch (_checkBlockPhase)
        {
            case CheckBlockPhase.FirstPhase:
                UpdateCheckBlockFirstPhase();
                break;
            case CheckBlockPhase.RebornPhase:
                break;
        }
    }

    /// <summary>
    /// 更新新手教程第一次撞砖块阶段
    /// </summary>
    private void UpdateCheckBlockFirstPhase()
    {
        switch (_checkBlockFirstPhase)
        {
            case CheckBlockFirstPhase.FirstTip:
                if (_hasCollideBlock)
                {
                    _checkBlockFirstPhase = CheckBlockFirstPhase.Collide;
                    // The collision is the first message seen after the tip, and the map counters
                    // saved here are what RestoreState later writes back.
                    _startCountForAddCube = GameManager.GetInstance().countForAddCube;
                    _startCurrentMapRow = GameManager.GetInstance().currentMapRow;
                }
                break;
            case CheckBlockFirstPhase.Collide:
                _checkBlockFirstPhase = CheckBlockFirstPhase.Break;
                break;
            case CheckBlockFirstPhase.Break:
                break;
        }
    }

    private void StoreState()
    {
        _startBallCount = SnakeManager.Instance.GetPlayerSnake().BallCount;
        _startScore = GameManager.score;
    }

    private void RestoreState()
    {
        FuryManager.Instance.StopFury();

        // The difference is added rather than assigned directly so that SCORE_CHANGED carries the
        // signed change; a score of 160 with a start of 100 sends -60 and leaves 100.
        var deltaScore = _startScore - GameManager.score;
        GameManager.score += deltaScore;
        MessageHandler.Instance.notify(Messages.SCORE_CHANGED, deltaScore);

        GameManager.GetInstance().countForAddCube = _startCountForAddCube;

        GameManager.GetInstance().currentMapRow = _startCurrentMapRow;
        var rowDataList = GameManager.GetInstance().CreateRowData();
        for (var i = 0; i < GameManager.GetInstance().columns; ++i)
        {
            rowDataList.Add(new GameManager.RowData(DATATYPE.STARBLOCK, starBlockValue));
        }
        // The star row is recreated at its earlier map row with the same values LoadRowData used.
        GameManager.GetInstance().CreateMapWithOneRow(_startStarBlockRow, rowDataList);

        // The new snake gets the ball count captured at OnStart and is placed snakeRebornDistance
        // units before the star row, with the floor moved to match.
        SnakeManager.Instance.CreatePlayerSnake(new Vector3(0, BeginnerGuideUtility.snakeInitY, _startStarBlockRow - snakeRebornDistance), _startBallCount, true);
        GameManager.GetInstance().SetFloorAndPlanePos(_startStarBlockRow - snakeRebornDistance);
    }

    #region Tips

    private void ShowBlockTip()
    {
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, true, LocalizationManager.Instance.LocalizationString("金色砖块，一看就是好东西！"));
        BeginnerGuideUtility.ReportBeginnerGuideEvent(BeginnerGuideEventStep.SeeStarBlock);
    }

    private void HideBlockTip()
    {
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, false);
    }

    private void ShowRebornTip()
    {
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, true, LocalizationManager.Instance.LocalizationString("别贪心，专心撞一个"));
        BeginnerGuideUtility.ReportBeginnerGuideEvent(BeginnerGuideEventStep.Reborn);
    }

    private void HideRebornTip()
    {
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, false);
    }

    private void ShowInvincibleTip()
    {
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, true, LocalizationManager.Instance.LocalizationString("无敌冲锋！！！"));
        BeginnerGuideUtility.ReportBeginnerGuideEvent(BeginnerGuideEventStep.Invincible);
    }

    private void HideInvincibleTip()
    {
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, false);
    }

    private void HideTip()
    {
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, false);
    }

    #endregion
}
