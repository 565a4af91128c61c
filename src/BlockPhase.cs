/*
 * Runs a beginner-guide phase as a step-by-step state machine. It first supplies one row of
 * blocks, then waits for a raycast to find a barrier ahead of the player snake. After that,
 * collisions and continue clicks show and hide a tip, a number guide and a score guide, pausing
 * and resuming the game around each guide. The phase finishes once the snake moves a set distance
 * forward. The message callbacks only set flags; OnUpdate consumes those flags and clears them at
 * the end of every call, so an event counts only in the update right after it arrives.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using Scripts.Core.Scene;
using Scripts.UI;
using Scripts.Core.Message;


/// <summary>
/// 砖块引导阶段
/// </summary>
public class BlockPhase : BeginnerGuidePhase
{
    /// <summary>
    /// LoadRowData hands out at most this many block rows, and each block in them has the value
    /// blockValue.
    /// </summary>
    const int totalGenerateBlockCount = 1;
    const int blockValue = 3;
    /// <summary>
    /// Distance along z that the main ball must travel after the score guide closes before the
    /// phase reports Done.
    /// </summary>
    const float checkDoneDistance = 1;
    /// <summary>
    /// Maximum length of the forward raycast that looks for barriers.
    /// </summary>
    const float checkDistance = 10;

    /// <summary>
    /// Moves only forward through the enum order and never goes back.
    /// </summary>
    InternalPhase _internalPhase;
    bool _isDone;
    bool _hasContinue;
    /// <summary>
    /// 有撞击到障碍物了
    /// </summary>
    bool _hasCollideBlock;
    /// <summary>
    /// Counts the block rows already handed out, so the row injection happens only once.
    /// </summary>
    int _generatedBlockCount;
    /// <summary>
    /// Bit mask, so the raycast hits only colliders on the "Barrier" layer.
    /// </summary>
    int _barrierLayer;
    /// <summary>
    /// Main ball z at the moment the score guide is dismissed, which is the baseline for CheckDone.
    /// </summary>
    float _lastPosition;

    /// <summary>
    /// Resets every flag and counter and starts at CheckBlock before subscribing, so no stale flag
    /// can skip a step.
    /// </summary>
    protected override void OnStart()
    {
        _generatedBlockCount = 0;
        _barrierLayer = LayerMask.GetMask("Barrier");
        _isDone = false;
        _hasCollideBlock = false;
        _hasContinue = false;
        _internalPhase = InternalPhase.CheckBlock;
        MessageHandler.Instance.addListener(Messages.CONTINUE_BEGINNER_GUIDE, OnContinueBeginngerGuide);
        MessageHandler.Instance.addListener(Messages.COLLIDE_BLOCK, OnCollideBlock);
    }

    /// <summary>
    /// Each call takes at most one transition, and it takes it only when the current step's
    /// condition holds.
    /// </summary>
    protected override PhaseState OnUpdate()
    {
        switch (_internalPhase)
        {
            case InternalPhase.CheckBlock:
                {
                    // 检查前方是否有障碍物
                    RaycastHit hit;
                    // Casts from the main ball along world +z for up to checkDistance units.
                    var hasHit = Physics.Raycast(SnakeManager.Instance.GetPlayerSnake().MainBall.transform.position, Vector3.forward, out hit, checkDistance, _barrierLayer);
                    if (hasHit)
                    {
                        ShowBlockTip();
                        _internalPhase = InternalPhase.CheckNumber;
                    }
                }
                break;
            case InternalPhase.CheckNumber:
                {
                    if (_hasCollideBlock)
                    {
                        HideBlockTip();
                        _internalPhase = InternalPhase.GuideNumber;
                        // 显示数字
                        MessageHandler.Instance.notify(Messages.TOGGLE_SCORE, true);
                        ShowGuideNumberUI();
                    }
                }
                break;
            case InternalPhase.GuideNumber:
                {
                    if(_hasContinue)
                    {
                        HideGuideNumberUI();
                        _internalPhase = InternalPhase.CheckScore;                        
                    }
                }
                break;
            // Needs a fresh collision, because the flag from the first collision was cleared at
            // the end of the update that consumed it.
            case InternalPhase.CheckScore:
                {
                    if (_hasCollideBlock)
                    {
                        _internalPhase = InternalPhase.GuideScore;
                        ShowGuideScoreUI();
                    }
                }
                break;
            case InternalPhase.GuideScore:
                {
                    if (_hasContinue)
                    {
                        HideGuideScoreUI();
                        _internalPhase = InternalPhase.CheckDone;
                        // Records the baseline here so that only movement after the score guide
                        // counts toward finishing.
                        _lastPosition = SnakeManager.Instance.GetPlayerSnake().MainBall.transform.position.z;
                    }
                }
                break;
            case InternalPhase.CheckDone:
                {
                    // For example, if _lastPosition is 5.0, the phase is done once z reaches 6.0
                    // or more.
                    if (SnakeManager.Instance.GetPlayerSnake().MainBall.transform.position.z - _lastPosition >= checkDoneDistance) 
                        _isDone = true;
                }
                break;
        }

        // Clearing both flags here drops any event raised during a step that is not waiting for
        // it, instead of carrying it into a later step.
        _hasCollideBlock = _hasContinue = false;
        return _isDone ? PhaseState.Done : PhaseState.Running;
    }

    /// <summary>
    /// Removes the same handlers OnStart added, so the callbacks stop setting flags after the phase
    /// ends.
    /// </summary>
    protected override void OnEnd()
    {
        MessageHandler.Instance.removeListener(Messages.CONTINUE_BEGINNER_GUIDE, OnContinueBeginngerGuide);
        MessageHandler.Instance.removeListener(Messages.COLLIDE_BLOCK, OnCollideBlock);
    }

    /// <summary>
    /// While still in CheckBlock, and before the single row has been given, builds a row with one
    /// BLOCK of value 3 per column; for example, 5 columns give five blocks of 3. Otherwise it
    /// defers to the base phase.
    /// </summary>
    public override List<GameManager.RowData> LoadRowData()
    {
        if (_internalPhase == InternalPhase.CheckBlock && _generatedBlockCount < totalGenerateBlockCount)
        {
            _generatedBlockCount++;
            List<GameManager.RowData> rowDataList = GameManager.GetInstance().CreateRowData();
            for (int i = 0; i < GameManager.GetInstance().columns; i++)
            {
                rowDataList.Add(new GameManager.RowData(DATATYPE.BLOCK, blockValue));
            }
            return rowDataList;
        }
        return base.LoadRowData();
    }

    void OnContinueBeginngerGuide(object[] args)
    {
        _hasContinue = true;
    }

    void OnCollideBlock(object[] args)
    {
        _hasCollideBlock = true;
    }

    //------------------------显示Tip----------------
    void ShowBlockTip()
    {
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, true, LocalizationManager.Instance.LocalizationString("有砖块，撞过去！"));
        BeginnerGuideUtility.ReportBeginnerGuideEvent(BeginnerGuideEventStep.SeeBlock);
    }

    void HideBlockTip()
    {
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, false);
    }

    void ShowGuideNumberUI()
    {
        // Pauses here, and HideGuideNumberUI resumes, so the two calls must stay paired.
        GameManager.PauseGame();
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, true, LocalizationManager.Instance.LocalizationString("每撞一下砖-1，蛇-1"));
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.ClickContinue, true, ClickContinueTipPosition.Bottom);
        BeginnerGuideUtility.ReportBeginnerGuideEvent(BeginnerGuideEventStep.BlocFirstkTip);
    }

    void HideGuideNumberUI()
    {
        GameManager.ResumeGame();
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, false);
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.ClickContinue, false);
    }

    void ShowGuideScoreUI()
    {
        GameManager.PauseGame();
        var dialog = ScenesManager.Instance.CurrentScene().GetDialog("GamePlayingUI").GetComponent<UIGameplaying>();
        // Anchors the arrow on the first score text of the "GamePlayingUI" dialog.
        var scoreTrans = dialog._txtScore[0].GetComponent<RectTransform>();
        var scoreImageCenter = scoreTrans.rect.center;
        var arrowCenter = new Vector2(scoreImageCenter.x, scoreTrans.rect.max.y);
        var worldScoreImageCenter = scoreTrans.TransformPoint(scoreImageCenter);
        var worldArrowCenter = scoreTrans.TransformPoint(arrowCenter);
        // World-space offset from the score text's pivot to its rect centre, so the arrow can be
        // positioned relative to that transform.
        var arrowLocalPos = (worldScoreImageCenter - scoreTrans.position);
        // World distance from the rect centre to its top-edge midpoint; for example, a rect 40
        // tall at unit scale gives 20.
        var arrowDistance = (worldArrowCenter - worldScoreImageCenter).magnitude;
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, true, LocalizationManager.Instance.LocalizationString("每撞一下+1分"));
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.ClickContinue, true, ClickContinueTipPosition.Bottom);
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Arrow, true, scoreTrans.transform, arrowLocalPos, arrowDistance);
        BeginnerGuideUtility.ReportBeginnerGuideEvent(BeginnerGuideEventStep.BlockSecondTip);
    }

    void HideGuideScoreUI()
    {
        GameManager.ResumeGame();
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, false);
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.ClickContinue, false);
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Arrow, false);
    }

    /// <summary>
    /// OnUpdate walks these steps in declaration order.
    /// </summary>
    enum InternalPhase
    {
        CheckBlock,
        CheckNumber,
        GuideNumber,
        CheckScore,
        GuideScore,
        CheckDone,
    }
}
