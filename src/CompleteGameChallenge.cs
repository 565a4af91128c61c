/*
 * Counts finished games toward a target read from param1, adding one progress for each GAME_END
 * received between OnStart and OnEnd.
 */
using System.Collections;
using UnityEngine;
using Scripts.Core.Message;

/// <summary>
/// 完成游戏局数的挑战
/// </summary>
public class CompleteGameChallenge : ChallengeBase
{
    public CompleteGameChallenge()
    {
    }

    protected override void OnInit(ChallengeConfigProto challengeConfig, Hashtable customInfoHashTable)
    {
        // The target always comes from config, since the custom info table is ignored; int.Parse
        // throws if param1 is not an integer.
        target = int.Parse(challengeConfig.param1);
        if (target == 1)
        {
            // This key has no placeholder, so the target argument goes unused.
            description = string.Format(LocalizationManager.Instance.LocalizationString("完成1局游戏"), target);
        }
        else
        {
            description = string.Format(LocalizationManager.Instance.LocalizationString("完成{0}局游戏"), target);
        }
    }

    protected override void OnStart()
    {
        // The listener added here must be removed in OnEnd, or finished games would keep counting.
        MessageHandler.Instance.addListener(Messages.GAME_END, OnGameEnd);
    }

    protected override void OnEnd()
    {
        MessageHandler.Instance.removeListener(Messages.GAME_END, OnGameEnd);
    }

    void OnGameEnd(object[] args)
    {
        UpdateProgress(1);
    }
}
