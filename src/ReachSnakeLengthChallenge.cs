using System.Collections;
using UnityEngine;
using SnakeBalls;

/// <summary>
/// Grow the snake to a length.
/// </summary>
public class ReachSnakeLengthChallenge : ChallengeBase
{
    public ReachSnakeLengthChallenge()
    {
    }

    protected override void OnInit(ChallengeConfigProto challengeConfig, Hashtable customInfoHashTable)
    {
        // param1 holds the ball count to reach.
        target = int.Parse(challengeConfig.param1);
        description = string.Format(LocalizationManager.Instance.LocalizationString("蛇的长度达到{0}"), target);
    }

    protected override void OnUpdate(float deltaTime)
    {
        // Only a running round counts, so the skin preview snake on the start screen does not.
        if (!GameManager.isGameStart)
        {
            return;
        }
        BallSnake playerSnake = SnakeManager.Instance.GetPlayerSnake();
        if (playerSnake == null)
        {
            return;
        }
        // Progress keeps the longest snake reached so far, capped at the target.
        int length = Mathf.Min(playerSnake.BallCount, target);
        if (length > progress)
        {
            UpdateProgress(length - progress);
        }
    }
}
