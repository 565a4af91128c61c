/*
 * Shows the snake's length text as a standalone beginner-guide step. OnStart pauses the game,
 * activates the text object and points the tip, click-continue prompt, highlight and arrow at it,
 * then subscribes to continue messages. OnUpdate finishes the step after two real seconds or on a
 * tap. OnEnd resumes the game, hides that UI and unsubscribes.
 */
using UnityEngine;

public class SnakeLengthPhase : BeginnerGuidePhase
{
    private static readonly Vector3 highLightOffset = new Vector3(0, 0.15f, 0);
    /// <summary>
    /// Seconds before the step finishes without a tap. It is measured in real time, so it runs even
    /// while the game is paused.
    /// </summary>
    private const float maxInterval = 2f;
    private const float highLightRadius = 0.25f;

    private bool _isDone;
    private bool _hasContinue;
    private float _startTime;

    protected override void OnStart()
    {
        _isDone = false;
        _hasContinue = false;

        // The timer starts before the tip UI is sent.
        _startTime = Time.realtimeSinceStartup;

        //展示高亮
        GameObject ui = SnakeManager.Instance.GetPlayerSnake().GetTextUI();
        ui.SetActive(true);
        Transform trans = ui.transform;
        GameManager.PauseGame();
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool, string>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, true, LocalizationManager.Instance.LocalizationString("这是蛇的长度"));
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool, ClickContinueTipPosition>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.ClickContinue, true, ClickContinueTipPosition.None);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool, Transform, Vector3, float>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.HighLight, true, trans, highLightOffset, highLightRadius);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool, Transform, Vector3, float>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Arrow, true, trans, highLightOffset, highLightRadius);

        Scripts.Core.Message.MessageHandler.Instance.addListener(Scripts.Core.Message.Messages.CONTINUE_BEGINNER_GUIDE, OnContinueBeginngerGuide);
    }

    protected override PhaseState OnUpdate()
    {
        // Once _isDone is set it stays set, so every later call also returns Done.
        if(Time.realtimeSinceStartup - _startTime >= maxInterval || _hasContinue)
        {
            _isDone = true;
        }
        // A tap is cleared after each update, so it only counts if it arrives before the next
        // OnUpdate.
        _hasContinue = false;
        return _isDone ? PhaseState.Done : PhaseState.Running;
    }

    protected override void OnEnd()
    {
        // Resumes the game paused in OnStart and hides the same four UI modes that OnStart turned
        // on.
        GameManager.ResumeGame(false);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, false);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.ClickContinue, false);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.HighLight, false);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Arrow, false);
        Scripts.Core.Message.MessageHandler.Instance.removeListener(Scripts.Core.Message.Messages.CONTINUE_BEGINNER_GUIDE, OnContinueBeginngerGuide);
    }

    private void OnContinueBeginngerGuide(params object[] args)
    {
        _hasContinue = true;
    }
}
