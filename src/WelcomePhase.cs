/*
 * Shows the welcome tip with a click-to-continue prompt and ends the step after two seconds of
 * real time or when the player continues, whichever comes first. LoadRowData supplies one row with
 * a single food item in the middle.
 */
using System.Collections.Generic;
using Scripts.Core.Message;
using UnityEngine;

/// <summary>
/// Phase for welcome
/// </summary>
public class WelcomePhase : BeginnerGuidePhase
{
    private const float maxInterval = 2;
    private const int totalGenerateFoodCount = 1;
    private const int foodValue = 1;

    private bool _isDone;

    private bool _hasContinue;

    private float _startTime;

    private int _generatedFoodCount;

    protected override void OnStart()
    {
        _isDone = false;
        _hasContinue = false;

        // realtimeSinceStartup is unaffected by Time.timeScale, so the timeout holds even if the
        // game is paused or slowed.
        _startTime = Time.realtimeSinceStartup;

        _generatedFoodCount = 0;

        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, true, LocalizationManager.Instance.LocalizationString("欢迎来到贪吃蛇"));
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.ClickContinue, true, ClickContinueTipPosition.None);

        MessageHandler.Instance.addListener(Messages.CONTINUE_BEGINNER_GUIDE, OnContinueBeginngerGuide);
    }

    protected override PhaseState OnUpdate()
    {
        if (Time.realtimeSinceStartup - _startTime >= maxInterval)
        {
            _isDone = true;
        }
        
        if (_hasContinue)
        {
            _isDone = true;
        }

        // The continue flag is cleared each update so that a message is consumed only once.
        _hasContinue = false;

        return _isDone ? PhaseState.Done : PhaseState.Running;
    }

    /// <summary>
    /// Hides both UI parts shown in OnStart and removes the listener it added.
    /// </summary>
    protected override void OnEnd()
    {
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, false);
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.ClickContinue, false);

        MessageHandler.Instance.removeListener(Messages.CONTINUE_BEGINNER_GUIDE, OnContinueBeginngerGuide);
    }

    public override List<GameManager.RowData> LoadRowData()
    {
        // Only one food row is produced; after that, rows come from the base class.
        if (_generatedFoodCount < totalGenerateFoodCount)
        {
            _generatedFoodCount++;
            var rowDataList = GameManager.GetInstance().CreateRowData();
            for (var i = 0; i < GameManager.GetInstance().columns; ++i)
            {
                // The food goes in column columns / 2 with integer division, so 5 columns give
                // index 2 and 6 give index 3; the other cells are empty.
                if (i == GameManager.GetInstance().columns / 2)
                {
                    rowDataList.Add(new GameManager.RowData(DATATYPE.FOOD, foodValue));
                }
                else
                {
                    rowDataList.Add(new GameManager.RowData(DATATYPE.NONE, 0));
                }
            }
            return rowDataList;
        }
        return base.LoadRowData();
    }

    private void OnContinueBeginngerGuide(params object[] args)
    {
        _hasContinue = true;
    }
}
