/*
 * Runs the food tutorial as four steps, advancing at most one step per OnUpdate call. A forward
 * raycast from the player snake's main ball looks for food. When it hits, the game pauses and the
 * food is highlighted until the player continues. The phase then waits for an eat-food message and
 * points at the snake's length label until a continue click or a two-second real-time timeout. Two
 * message listeners only set flags, which OnUpdate reads and then clears; the listeners are added
 * in OnStart and removed in OnEnd.
 */
using UnityEngine;
using Scripts.Core;
using Scripts.Core.Message;
using Definitions;
using Scripts.Core.UI;
using Scripts.Core.Scene;

/// <summary>
/// 指引吃食物阶段
/// </summary>
public class FoodPhase : BeginnerGuidePhase
{
    //内部阶段
    private enum InternalPhase
    {
        /// <summary>
        /// Steps run strictly in declaration order, and OnUpdate only ever moves to the next one.
        /// </summary>
        CheckFood,
        GuideFood,
        CheckLength,
        GuideLength
    }

    /// <summary>
    /// 身长提示最大显示时间（显示时间超过maxInterval会结束本阶段）
    /// </summary>
    private const float maxInterval = 2.0f;

    /// <summary>
    /// 食物提示高亮显示的半径
    /// </summary>
    private const float foodHighLightRadius = 0.25f;

    /// <summary>
    /// 食物提示高亮显示的偏移
    /// </summary>
    private static readonly Vector3 foodHighLightOffset = new Vector3(0, 0, 0);

    /// <summary>
    /// 身长提示高亮显示的半径
    /// </summary>
    private const float snakeLengthHighLightRadius = 0.25f;

    /// <summary>
    /// 身长提示高亮显示的偏移
    /// </summary>
    private static readonly Vector3 snakeLengthHighLightOffset = new Vector3(0, 0.15f, 0);

    /// <summary>
    /// 检查食物的距离
    /// </summary>
    private const float checkDistance = 3f;

    /// <summary>
    /// 本阶段是否结束
    /// </summary>
    private bool _isDone;

    /// <summary>
    /// 该阶段是否继续
    /// </summary>
    private bool _hasContinue;

    /// <summary>
    /// 吃掉食物的标记
    /// </summary>
    private bool _hasEatFood;

    /// <summary>
    /// 内部阶段
    /// </summary>
    private InternalPhase _internalPhase;

    /// <summary>
    /// 阶段开始的时间
    /// </summary>
    private float _startTime;

    /// <summary>
    /// 食物所处在的图层
    /// </summary>
    private int _foodLayer;

    protected override void OnStart()
    {
        _isDone = false;
        _hasContinue = false;
        _hasEatFood = false;

        // GetMask returns a layer bitmask, so the raycast below can only hit colliders on the Food
        // layer.
        _foodLayer = LayerMask.GetMask(new string[] { "Food" });
        _internalPhase = InternalPhase.CheckFood;

        // The handlers only raise flags, so every UI change and step change happens inside
        // OnUpdate.
        MessageHandler.Instance.addListener(Messages.CONTINUE_BEGINNER_GUIDE, OnContinueBeginngerGuide);
        MessageHandler.Instance.addListener(Messages.EAT_FOOD, OnSnakeEatFood);
    }

    protected override PhaseState OnUpdate()
    {
        switch (_internalPhase)
        {
            case InternalPhase.CheckFood:
                {
                    // The ray runs along world forward (positive z), not along the snake's
                    // heading, and reaches at most checkDistance units. With no hit, the phase
                    // stays in CheckFood and tries again on the next update.
                    RaycastHit hitInfo;
                    //射线检测指引玩家前方有食物的话，就提示玩家该食物是用来做什么的
                    if (Physics.Raycast(SnakeManager.Instance.GetPlayerSnake().MainBall.transform.position, Vector3.forward, out hitInfo, checkDistance, _foodLayer))
                    {
                        ShowGuideFoodUI(hitInfo.transform);
                        _internalPhase = InternalPhase.GuideFood;
                    }
                    break;
                }

            case InternalPhase.GuideFood:
                // Only a continue click counts here, because one that arrived during CheckFood was
                // already cleared at the end of that update.
                if (_hasContinue)
                {
                    HideGuideFoodUI();
                    _internalPhase = InternalPhase.CheckLength;
                }
                break;

            case InternalPhase.CheckLength:
                // Only an eat-food message received after entering CheckLength advances the phase;
                // an earlier one was cleared at the end of an earlier update.
                if (_hasEatFood)
                {
                    ShowGuideSnakeLengthUI();
                    _internalPhase = InternalPhase.GuideLength;
                    // realtimeSinceStartup is not scaled by Time.timeScale, so this timeout keeps
                    // counting whatever the pause does to game time.
                    _startTime = Time.realtimeSinceStartup;
                }
                break;

            case InternalPhase.GuideLength:
                // Example: if the label was shown at 10.0 s, an update at 11.9 s keeps waiting,
                // while one at 12.0 s gives 2.0 >= maxInterval and ends the phase; a continue
                // click ends it sooner.
                if (Time.realtimeSinceStartup - _startTime >= maxInterval || _hasContinue)
                {
                    HideGuideSnakeLengthUI();
                    _isDone = true;
                }
                break;

        }

        // Clearing both flags after every update makes each message count for at most one update,
        // so clicks or eats that arrive while another step is active are dropped.
        _hasContinue = false;
        _hasEatFood = false;
        return _isDone ? PhaseState.Done : PhaseState.Running;
    }

    protected override void OnEnd()
    {
        MessageHandler.Instance.removeListener(Messages.CONTINUE_BEGINNER_GUIDE, OnContinueBeginngerGuide);
        MessageHandler.Instance.removeListener(Messages.EAT_FOOD, OnSnakeEatFood);
    }

    private void OnContinueBeginngerGuide(object[] args)
    {
        _hasContinue = true;
    }

    private void OnSnakeEatFood(object[] args)
    {
        _hasEatFood = true;
    }

    /// <summary>
    /// 显示指引点击食物的界面
    /// </summary>
    /// <param name="food"></param>
    private void ShowGuideFoodUI(Transform food)
    {
        // The game stays paused until HideGuideFoodUI resumes it on the player's continue click.
        GameManager.PauseGame();

        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, true, LocalizationManager.Instance.LocalizationString("注意小黄球上的数字"));
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.ClickContinue, true, ClickContinueTipPosition.Bottom);
        // Highlight and arrow get the same target, offset and radius, so both mark the same spot
        // on the food.
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.HighLight, true, food, foodHighLightOffset, foodHighLightRadius);
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Arrow, true, food, foodHighLightOffset, foodHighLightRadius);
    }

    //隐藏指引点击食物的界面
    private void HideGuideFoodUI()
    {
        GameManager.ResumeGame(false);        
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, false);
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.ClickContinue, false);
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.HighLight, false);
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Arrow, false);
    }

    /// <summary>
    /// 显示指引蛇身变长的界面
    /// </summary>
    private void ShowGuideSnakeLengthUI()
    {
        GameManager.PauseGame();

        GameObject textUI = SnakeManager.Instance.GetPlayerSnake().GetTextUI();
        // The snake's text object is activated before its transform is used as the target, so the
        // highlight and arrow mark a visible label.
        textUI.SetActive(true);
        Transform textUITf = textUI.transform;

        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, true, LocalizationManager.Instance.LocalizationString("你的蛇变长了"));
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.ClickContinue, true, ClickContinueTipPosition.None);
        // The upward offset of 0.15 places the highlight above the label's origin.
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.HighLight, true, textUITf, snakeLengthHighLightOffset, snakeLengthHighLightRadius);
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Arrow, true, textUITf, snakeLengthHighLightOffset, snakeLengthHighLightRadius);
    }

    private void HideGuideSnakeLengthUI()
    {
        // Runs on either the timeout or a continue click; it resumes the game paused in
        // ShowGuideSnakeLengthUI and turns off the four modes that method turned on.
        GameManager.ResumeGame(false);      
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, false);
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.ClickContinue, false);
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.HighLight, false);
        MessageHandler.Instance.notify(Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Arrow, false);
    }
}
