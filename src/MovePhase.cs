/*
 * Runs one beginner-guide step as a state machine that is advanced once per OnUpdate call. OnStart
 * resets the flags, subscribes to the continue and eat-food messages and shows the welcome tip.
 * OnUpdate then moves _internalPhase forward, gated by timers, a tap, a forward raycast that finds
 * food, an eat event or the snake's ball count. Each stage shows or hides guide UI through
 * CONTROL_BEGINNER_GUIDE_UI messages, and some stages pause the game around their tip. The message
 * handlers only raise flags, which OnUpdate reads and then clears. LoadRowData feeds the level
 * rows that hold a single food cell, and OnEnd removes the two listeners added in OnStart.
 */
using System.Collections.Generic;
using UnityEngine;

public class MovePhase : BeginnerGuidePhase
{
    /// <summary>
    /// Shared offset for the highlight and arrow placed on the snake's length text while the
    /// SnakeLength tip is shown.
    /// </summary>
    private static readonly Vector3 highLightOffset = new Vector3(0, 0.15f, 0);
    private static readonly Vector3 foodHighLightOffset = new Vector3(0, 0, 0);
    private static readonly Vector3 snakeLengthHighLightOffset = new Vector3(0, 0.15f, 0);
    /// <summary>
    /// Seconds after which the Welcome, SnakeLength and GuideLength stages advance on their own
    /// without a tap. Time is taken from realtimeSinceStartup, which Time.timeScale does not
    /// affect.
    /// </summary>
    private const float longInterval = 2f;
    /// <summary>
    /// Seconds each of the FirstTip and SecondTip stages stays up before the next stage starts; no
    /// tap can skip them.
    /// </summary>
    private const float shortInterval = 1f;
    /// <summary>
    /// LoadRowData bounces the food value between this and maxFoodValue.
    /// </summary>
    private const int minFoodValue = 1;
    /// <summary>
    /// Upper bound of the food value that LoadRowData bounces back and forth.
    /// </summary>
    private const int maxFoodValue = 3;
    /// <summary>
    /// The EatFood stage reports the phase done once the player snake's BallCount is at least this
    /// many.
    /// </summary>
    private const int minBallCount = 31;
    private const float highLightRadius = 0.25f;
    private const float foodHighLightRadius = 0.25f;
    private const float snakeLengthHighLightRadius = 0.25f;
    /// <summary>
    /// Length of the raycast cast forward from the snake's head during CheckFood; food farther
    /// ahead is not detected yet.
    /// </summary>
    private const float checkDistance = 3f;

    /// <summary>
    /// Stages in the order OnUpdate visits them; each stage only ever moves to the next one, so the
    /// guide never goes backward.
    /// </summary>
    enum InternalPhase
    {
        Welcome,
        SnakeLength,
        CheckFood,
        GuideFood,
        CheckLength,
        GuideLength,
        FirstTip,
        SecondTip,
        EatFood
    }

    private bool _isDone;
    /// <summary>
    /// Set by the CONTINUE_BEGINNER_GUIDE handler and cleared at the end of every OnUpdate, so a
    /// tap counts only for the stage active on the next update.
    /// </summary>
    private bool _hasContinue;
    /// <summary>
    /// Set by the EAT_FOOD handler and cleared each update like _hasContinue. Only CheckLength
    /// reads it, so food eaten in any earlier stage is forgotten.
    /// </summary>
    private bool _hasEatFood;
    private InternalPhase _internalPhase;

    /// <summary>
    /// Layer mask that limits the CheckFood raycast to objects on the "Food" layer.
    /// </summary>
    private int _foodLayer;

    /// <summary>
    /// Start of the current timed stage; it is reset whenever a timed stage begins.
    /// </summary>
    private float _startTime;

    //布局参数
    private int _currentPosition;
    /// <summary>
    /// Step of +1 or -1 that LoadRowData adds to _currentPosition after each row.
    /// </summary>
    private int _positionDirection;
    /// <summary>
    /// Value given to the next food cell; it moves between minFoodValue and maxFoodValue.
    /// </summary>
    private int _currentFoodValue;
    private int _foodValueDirection;

    protected override void OnStart()
    {
        _isDone = false;
        _hasContinue = false;
        _hasEatFood = false;

        _foodLayer = LayerMask.GetMask("Food");

        // The first row puts food in column 2 moving right, and its value starts at 3 and counts
        // down. So the first three rows hold 3 at column 2, 2 at column 3 and 1 at column 4.
        _currentPosition = 2;
        _positionDirection = 1;

        _currentFoodValue = 3;
        _foodValueDirection = -1;

        _internalPhase = InternalPhase.Welcome;

        ShowWelcomTip();
        // The timer starts after the welcome tip is sent, so the Welcome stage's two seconds count
        // from when the tip appears.
        _startTime = Time.realtimeSinceStartup;

        // These subscriptions must stay paired with the removeListener calls in OnEnd, or a
        // handler would keep setting flags after the phase ends.
        Scripts.Core.Message.MessageHandler.Instance.addListener(Scripts.Core.Message.Messages.CONTINUE_BEGINNER_GUIDE, OnContinueBeginngerGuide);
        Scripts.Core.Message.MessageHandler.Instance.addListener(Scripts.Core.Message.Messages.EAT_FOOD, OnSnakeEatFood);
    }

    protected override PhaseState OnUpdate()
    {
        switch(_internalPhase)
        {
            case InternalPhase.Welcome:
                {
                    // Leaves Welcome when two real seconds have passed or when a continue message
                    // has arrived since the last update, whichever comes first.
                    if(Time.realtimeSinceStartup - _startTime >= longInterval || _hasContinue)
                    {
                        HideWelcomeTip();
                        _internalPhase = InternalPhase.SnakeLength;
                        // Restart the timer so SnakeLength gets its own full interval rather than
                        // what is left from Welcome.
                        _startTime = Time.realtimeSinceStartup;
                        ShowSnakeLengthTip();
                    }
                }
                break;
            case InternalPhase.SnakeLength:
                {
                    if(Time.realtimeSinceStartup - _startTime >= longInterval || _hasContinue)
                    {
                        HideSnakeLengthTip();
                        // CheckFood is not timed, so the start time is not reset here.
                        _internalPhase = InternalPhase.CheckFood;
                    }
                }
                break;
            case InternalPhase.CheckFood:
                {
                    RaycastHit hit;
                    // Casts from the player snake's main ball along world +Z for checkDistance
                    // units, hitting only the Food layer. The cast is repeated every update until
                    // food comes into range. The hit food's transform is then handed to the guide
                    // UI so the highlight targets that food.
                    if(Physics.Raycast(SnakeManager.Instance.GetPlayerSnake().MainBall.transform.position, Vector3.forward,
                        out hit, checkDistance, _foodLayer))
                    {
                        ShowGuideFoodUI(hit.transform);
                        _internalPhase = InternalPhase.GuideFood;
                    }
                }
                break;
            case InternalPhase.GuideFood:
                {
                    // GuideFood has no timeout. The game stays paused from ShowGuideFoodUI until
                    // the player taps continue.
                    if(_hasContinue)
                    {
                        HideGuideFoodUI();
                        _internalPhase = InternalPhase.CheckLength;
                    }
                }
                break;
            case InternalPhase.CheckLength:
                {
                    // Waits for an EAT_FOOD message that arrives after this stage begins; one from
                    // before was already cleared at the end of an earlier update.
                    if(_hasEatFood)
                    {
                        ShowGuideSnakeLengthUI();
                        _internalPhase = InternalPhase.GuideLength;
                        _startTime = Time.realtimeSinceStartup;
                    }
                }
                break;
            case InternalPhase.GuideLength:
                {
                    if(Time.realtimeSinceStartup - _startTime >= longInterval || _hasContinue)
                    {
                        HideGuideSnakeLengthUI();
                        _internalPhase = InternalPhase.FirstTip;
                        _startTime = Time.realtimeSinceStartup;
                        ShowGuideFirstUI();
                        // Snake swiping is switched on here, when the movement tips start.
                        Scripts.Core.Message.MessageHandler.Instance.notify(Scripts.Core.Message.Messages.TOGGLE_SNAKE_SWIPE, true);
                    }
                }
                break;
            case InternalPhase.FirstTip:
                {
                    // The FirstTip stays for shortInterval seconds and is then followed by the
                    // second tip, with the timer restarted.
                    if(Time.realtimeSinceStartup - _startTime >= shortInterval)
                    {
                        _internalPhase = InternalPhase.SecondTip;
                        _startTime = Time.realtimeSinceStartup;
                        ShowGuideSecondUI();
                    }
                }
                break;
            case InternalPhase.SecondTip:
                {
                    if(Time.realtimeSinceStartup - _startTime >= shortInterval)
                    {
                        // All guide UI is removed before the free-play EatFood stage.
                        HideGuideUI();
                        _internalPhase = InternalPhase.EatFood;
                    }
                }
                break;
            case InternalPhase.EatFood:
                {
                    // The snake must reach minBallCount balls, that is 31 or more, to finish.
                    // Until then OnUpdate keeps returning Running.
                    if(SnakeManager.Instance.GetPlayerSnake().BallCount >= minBallCount)
                    {
                        _isDone = true;
                    }
                }
                break;
        }
        // Both flags are cleared every update, even in stages that ignore them, so a stale tap or
        // eat event cannot leak into a later stage.
        _hasContinue = false;
        _hasEatFood = false;
        return _isDone ? PhaseState.Done : PhaseState.Running;
    }

    /// <summary>
    /// Only unsubscribes; the guide UI was already hidden when SecondTip ended.
    /// </summary>
    protected override void OnEnd()
    {
        Scripts.Core.Message.MessageHandler.Instance.removeListener(Scripts.Core.Message.Messages.CONTINUE_BEGINNER_GUIDE, OnContinueBeginngerGuide);
        Scripts.Core.Message.MessageHandler.Instance.removeListener(Scripts.Core.Message.Messages.EAT_FOOD, OnSnakeEatFood);
    }

    /// <summary>
    /// Builds one row. It starts from GameManager's CreateRowData list and appends one entry per
    /// column: food with _currentFoodValue at _currentPosition, NONE with 0 everywhere else. It
    /// then steps both values for the next row. With 5 columns, successive rows place food at
    /// columns 2,3,4,3,2,1,0,1,… with values 3,2,1,2,3,2,1,….
    /// </summary>
    public override List<GameManager.RowData> LoadRowData()
    {
        List<GameManager.RowData> rowList = GameManager.GetInstance().CreateRowData();
        //生成食物
        for(int i = 0; i < GameManager.GetInstance().columns; i++)
        {
            if(i == _currentPosition)
            {
                rowList.Add(new GameManager.RowData(DATATYPE.FOOD, _currentFoodValue));
            }
            else
            {
                rowList.Add(new GameManager.RowData(DATATYPE.NONE, 0));
            }
        }
        //更新下一lvl状态
        if(_currentPosition == 0)
        {
            _positionDirection = 1;
        }
        else if(_currentPosition == GameManager.GetInstance().columns - 1)
        {
            _positionDirection = -1;
        }
        _currentPosition += _positionDirection;

        // The same bounce is applied to the food value, turning at minFoodValue and maxFoodValue,
        // so the value stays within 1..3.
        if(_currentFoodValue == minFoodValue)
        {
            _foodValueDirection = 1;
        }
        else if(_currentFoodValue == maxFoodValue)
        {
            _foodValueDirection = -1;
        }
        _currentFoodValue += _foodValueDirection;
        return rowList;
    }

    #region Notify Logic

    private void OnContinueBeginngerGuide(params object[] args)
    {
        // Only records the tap; OnUpdate decides what it means for the current stage.
        _hasContinue = true;
    }

    private void OnSnakeEatFood(params object[] args)
    {
        // Only records that food was eaten; it is acted on only in CheckLength.
        _hasEatFood = true;
    }

    #endregion

    #region UI

    private void ShowWelcomTip()
    {
        // Shows the welcome text with a click-continue prompt at no fixed position, and reports
        // the Welcome guide event.
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool, string>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, true, LocalizationManager.Instance.LocalizationString("欢迎来到贪吃蛇"));
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool, ClickContinueTipPosition>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.ClickContinue, true, ClickContinueTipPosition.None);
        BeginnerGuideUtility.ReportBeginnerGuideEvent(BeginnerGuideEventStep.Welcome);
    }

    private void HideWelcomeTip()
    {
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, false);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.ClickContinue, false);
    }

    private void ShowSnakeLengthTip()
    {
        // The snake's text object is activated so that the highlight and arrow have a transform to
        // point at. The game is paused while the tip is shown.
        GameObject ui = SnakeManager.Instance.GetPlayerSnake().GetTextUI();
        ui.SetActive(true);
        Transform trans = ui.transform;
        GameManager.PauseGame();
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool, string>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, true, LocalizationManager.Instance.LocalizationString("这是蛇的长度"));
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool, ClickContinueTipPosition>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.ClickContinue, true, ClickContinueTipPosition.None);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool, Transform, Vector3, float>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.HighLight, true, trans, highLightOffset, highLightRadius);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool, Transform, Vector3, float>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Arrow, true, trans, highLightOffset, highLightRadius); BeginnerGuideUtility.ReportBeginnerGuideEvent(BeginnerGuideEventStep.SnakeLength);
    }

    private void HideSnakeLengthTip()
    {
        // Resumes the game paused by ShowSnakeLengthTip, then hides the four UI modes that tip
        // turned on.
        GameManager.ResumeGame(false);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, false);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.ClickContinue, false);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.HighLight, false);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Arrow, false);
    }

    /// <summary>
    /// Pauses the game and points the highlight and arrow at the food hit by the raycast, with no
    /// offset. The click-continue prompt is placed at the bottom, and the FoodValue event is
    /// reported.
    /// </summary>
    private void ShowGuideFoodUI(Transform food)
    {
        GameManager.PauseGame();
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool, string>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, true, LocalizationManager.Instance.LocalizationString("注意小黄球上的数字"));
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool, ClickContinueTipPosition>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.ClickContinue, true, ClickContinueTipPosition.Bottom);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool, Transform, Vector3, float>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.HighLight, true, food, foodHighLightOffset, foodHighLightRadius);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool, Transform, Vector3, float>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Arrow, true, food, foodHighLightOffset, foodHighLightRadius); BeginnerGuideUtility.ReportBeginnerGuideEvent(BeginnerGuideEventStep.FoodValue);
    }

    /// <summary>
    /// Undoes ShowGuideFoodUI by resuming the game and hiding its tip, prompt, highlight and arrow.
    /// </summary>
    private void HideGuideFoodUI()
    {
        GameManager.ResumeGame(false);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, false);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.ClickContinue, false);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.HighLight, false);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Arrow, false);
    }

    private void ShowGuideSnakeLengthUI()
    {
        // Pauses the game and again points at the snake's length text, this time after the snake
        // has eaten, and reports SnakeLengthChange.
        GameManager.PauseGame();
        GameObject ui = SnakeManager.Instance.GetPlayerSnake().GetTextUI();
        ui.SetActive(true);
        Transform trans = ui.transform;
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool, string>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, true, LocalizationManager.Instance.LocalizationString("你的蛇变长了"));
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool, ClickContinueTipPosition>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.ClickContinue, true, ClickContinueTipPosition.None);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool, Transform, Vector3, float>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.HighLight, true, trans, snakeLengthHighLightOffset, snakeLengthHighLightRadius);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool, Transform, Vector3, float>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Arrow, true, trans, snakeLengthHighLightOffset, snakeLengthHighLightRadius);
        // 蛇变长了
        BeginnerGuideUtility.ReportBeginnerGuideEvent(BeginnerGuideEventStep.SnakeLengthChange);
    }

    /// <summary>
    /// Resumes the game and hides the UI modes turned on by ShowGuideSnakeLengthUI.
    /// </summary>
    private void HideGuideSnakeLengthUI()
    {
        GameManager.ResumeGame(false);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, false);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.ClickContinue, false);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.HighLight, false);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Arrow, false);
    }

    private void ShowGuideFirstUI()
    {
        // Shows the first movement tip with the hand gesture and no click-continue prompt, since
        // the FirstTip stage is timed only.
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool, string>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, true, LocalizationManager.Instance.LocalizationString("左右滑动可以移动你的蛇"));
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Hand, true);
        BeginnerGuideUtility.ReportBeginnerGuideEvent(BeginnerGuideEventStep.MoveFirstTip);
    }

    private void ShowGuideSecondUI()
    {
        // Sends a second Tip message with the next text and turns the hand on again, then reports
        // MoveSecondTip.
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool, string>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, true, LocalizationManager.Instance.LocalizationString("控制你的蛇吃更多的小球吧"));
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Hand, true);
        BeginnerGuideUtility.ReportBeginnerGuideEvent(BeginnerGuideEventStep.MoveSecondTip);
    }

    private void HideGuideUI()
    {
        // Turns off all five UI modes, including the hand that the two movement tips enabled.
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Tip, false);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.ClickContinue, false);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.HighLight, false);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Arrow, false);
        Scripts.Core.Message.MessageHandler.Instance.notify<BeginnerGuideUIMode, bool>(Scripts.Core.Message.Messages.CONTROL_BEGINNER_GUIDE_UI, BeginnerGuideUIMode.Hand, false);
    }

    #endregion
}
