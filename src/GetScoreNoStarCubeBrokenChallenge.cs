using System.Collections;
using Scripts.Core.Message;
using SnakeBalls;
using UnityEngine;

/// <summary>
/// Reach a score in one round without breaking a star block.
/// </summary>
public class GetScoreNoStarCubeBrokenChallenge : ChallengeBase
{
    /// <summary>
    /// Set once a star block breaks in the current round; the round's score stops counting then.
    /// </summary>
    private bool starCubeBroken;

    public GetScoreNoStarCubeBrokenChallenge()
    {
    }

    protected override void OnInit(ChallengeConfigProto challengeConfig, Hashtable customInfoHashTable)
    {
        // param1 holds the score to reach in one round without breaking a star block.
        target = int.Parse(challengeConfig.param1);
        description = string.Format(LocalizationManager.Instance.LocalizationString("在1局中不撞碎星星方块获得{0}分"), target);
    }

    protected override void OnStart()
    {
        starCubeBroken = false;
        MessageHandler.Instance.addListener(Messages.GAME_START, OnGameStart);
        MessageHandler.Instance.addListener(Messages.BREAKING_CUBE, OnBreakingCube);
        MessageHandler.Instance.addListener(Messages.SCORE_CHANGED, OnScoreChanged);
    }

    protected override void OnEnd()
    {
        MessageHandler.Instance.removeListener(Messages.GAME_START, OnGameStart);
        MessageHandler.Instance.removeListener(Messages.BREAKING_CUBE, OnBreakingCube);
        MessageHandler.Instance.removeListener(Messages.SCORE_CHANGED, OnScoreChanged);
    }

    void OnGameStart(object[] args)
    {
        starCubeBroken = false;
    }

    void OnBreakingCube(object[] args)
    {
        Block block = (Block)args[0];
        if (block._blockType == DATATYPE.STARBLOCK)
        {
            starCubeBroken = true;
        }
    }

    void OnScoreChanged(object[] args)
    {
        if (starCubeBroken)
        {
            return;
        }
        // Progress keeps the best qualifying round so far.
        int score = Mathf.Min(GameManager.score, target);
        if (score > progress)
        {
            UpdateProgress(score - progress);
        }
    }
}
