using System.Collections;
using Scripts.Core.Message;
using SnakeBalls;

/// <summary>
/// Eat food balls.
/// </summary>
public class EatFoodChallenge : ChallengeBase
{
    /// <summary>
    /// The player's ball count when the last EAT_FOOD arrived, or -1 when none is pending.
    /// </summary>
    private int ballCountBeforeEat = -1;

    public EatFoodChallenge()
    {
    }

    protected override void OnInit(ChallengeConfigProto challengeConfig, Hashtable customInfoHashTable)
    {
        // param1 holds the number of food balls to eat in total.
        target = int.Parse(challengeConfig.param1);
        if (target == 1)
        {
            description = string.Format(LocalizationManager.Instance.LocalizationString("吃掉1个食物"), target);
        }
        else
        {
            description = string.Format(LocalizationManager.Instance.LocalizationString("总共吃掉{0}个食物"), target);
        }
    }

    protected override void OnStart()
    {
        MessageHandler.Instance.addListener(Messages.EAT_FOOD, OnEatFood);
        BaseSnake.onSnakeLengthChange += OnSnakeLengthChange;
    }

    protected override void OnUpdate(float deltaTime)
    {
        // A food eaten by something that did not grow is dropped by the next frame.
        ballCountBeforeEat = -1;
    }

    protected override void OnEnd()
    {
        MessageHandler.Instance.removeListener(Messages.EAT_FOOD, OnEatFood);
        BaseSnake.onSnakeLengthChange -= OnSnakeLengthChange;
    }

    void OnEatFood(object[] args)
    {
        // EAT_FOOD names only the food and is sent for AI snakes too. The eater grows right after
        // the message, so the next length change tells whether the player's snake ate it.
        BallSnake playerSnake = SnakeManager.Instance.GetPlayerSnake();
        ballCountBeforeEat = playerSnake != null ? playerSnake.BallCount : -1;
    }

    void OnSnakeLengthChange()
    {
        if (ballCountBeforeEat < 0)
        {
            return;
        }
        int ballCount = ballCountBeforeEat;
        ballCountBeforeEat = -1;
        BallSnake playerSnake = SnakeManager.Instance.GetPlayerSnake();
        if (playerSnake != null && playerSnake.BallCount > ballCount)
        {
            UpdateProgress(1);
        }
    }
}
