/*
 * Shows the end-of-tutorial screen and then hands over to a normal game. OnStart marks the guide
 * finished, pauses the game, reports the Done step and opens the victory UI. After 1.5 seconds of
 * real time, OnUpdate moves the continue prompt to the middle, and the next continue click
 * finishes the phase. OnEnd hides the UI and drops the listener, and OnAfterEnd starts the normal
 * game only if the phase finished through that click.
 */
using UnityEngine;
using Scripts.Core.Message;
using Scripts.Core;
using Scripts.Core.Scene;

/// <summary>
/// 指引结束界面
/// </summary>
public class GuideDonePhase : BeginnerGuidePhase
{
    //内部阶段
    private enum InternalPhase
    {
        ShowGuideDone,
        ShowClickContinue
    }

    /// <summary>
    /// 结束时的最大显示时间
    /// </summary>
    private const float maxInterval = 1.5f;

    /// <summary>
    /// 内部阶段
    /// </summary>
    private InternalPhase _internalPhase;

    /// <summary>
    /// 指引结束的阶段
    /// </summary>
    private bool _isDone;

    /// <summary>
    /// 阶段开始的时间
    /// </summary>
    private float _startTime;

    /// <summary>
    /// 该阶段是否继续
    /// </summary>
    private bool _hasContinue;

    protected override void OnStart()
    {
        _isDone = false;
        // Real time is used so the 1.5-second wait does not depend on Time.timeScale.
        _startTime = Time.realtimeSinceStartup;
        _internalPhase = InternalPhase.ShowGuideDone;

        //完成指引
        GameManager.GetInstance().beginnerGuideManager.SetGuideDone();
        //暂停游戏
        GameManager.PauseGame();
        //报告初级指引完成
        BeginnerGuideUtility.ReportBeginnerGuideEvent(BeginnerGuideEventStep.Done);

        Transform highLightTransform = null;
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.HighLight, true, highLightTransform, Vector3.zero, 0f);
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, true, LocalizationManager.Instance.LocalizationString("胜利！！！"), 100);
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.GuideDone, true);
        // The continue prompt starts with position None and is sent again with Middel once
        // maxInterval has passed.
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.ClickContinue, true, ClickContinueTipPosition.None);

        MessageHandler.Instance.addListener(Messages.CONTINUE_BEGINNER_GUIDE, OnContinueBeginngerGuide);
    }

    protected override PhaseState OnUpdate()
    {
        switch (_internalPhase)
        {
            case InternalPhase.ShowGuideDone:
                {
                    // Example: if the phase started at 5.0 s, the first update at or after 6.5 s
                    // switches steps; continue clicks before that are cleared below and ignored.
                    if (Time.realtimeSinceStartup - _startTime >= maxInterval)
                    {
                        _internalPhase = InternalPhase.ShowClickContinue;
                        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.ClickContinue, true, ClickContinueTipPosition.Middel);
                    }
                }
                break;

            case InternalPhase.ShowClickContinue:
                {
                    if (_hasContinue)
                    {
                        _isDone = true;
                    }
                }
                break;
        }

        // Because the flag is cleared after every update, only a click received during
        // ShowClickContinue can finish the phase.
        _hasContinue = false;
        return _isDone ? PhaseState.Done : PhaseState.Running;
    }

    protected override void OnEnd()
    {
        // Hides the four UI modes opened in OnStart.
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.HighLight, false);
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, false);
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.GuideDone, false);
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.ClickContinue, false);

        MessageHandler.Instance.removeListener(Messages.CONTINUE_BEGINNER_GUIDE, OnContinueBeginngerGuide);
    }

    protected override void OnAfterEnd()
    {
        // _isDone is set only by a continue click in ShowClickContinue, so the normal game starts
        // only after that click.
        if (_isDone)
        {
            StartNormalGame();
        }
    }

    private void OnContinueBeginngerGuide(object[] args)
    {
        _hasContinue = true;
    }

    /// <summary>
    /// Called only from OnAfterEnd. The guide is aborted and its dialog and state are cleared
    /// before the game is reset and the normal game is started.
    /// </summary>
    private void StartNormalGame()
    {
        //释放初级指引管理器
        GameManager.GetInstance().beginnerGuideManager.AbortGuide();

        ScenesManager.Instance.CurrentScene().RemoveDialog("UIBeginnerGuide", true);

        BeginnerGuideUtility.ResetBeginnerGuide();

        GameManager.GetInstance().ResetGame();

        GameManager.GetInstance().StartNormalGame();
    }
}
