/*
 * Counts fury starts toward the target read from param1. OnStart subscribes to
 * FuryManager.onFuryStart, each start adds one through UpdateProgress, and OnEnd unsubscribes.
 */
using System.Collections;
using SnakeBalls;

/// <summary>
/// Become invincible (fury).
/// </summary>
public class GetInvincibleChallenge : ChallengeBase
{
    public GetInvincibleChallenge()
    {
    }

    protected override void OnInit(ChallengeConfigProto challengeConfig, Hashtable customInfoHashTable)
    {
        // param1 holds the number of times fury has to start.
        target = int.Parse(challengeConfig.param1);
        // A target of 1 uses its own singular text. Both texts pass target to string.Format.
        if (target == 1)
        {
            description = string.Format(LocalizationManager.Instance.LocalizationString("进入1次无敌状态"), target);
        }
        else
        {
            description = string.Format(LocalizationManager.Instance.LocalizationString("总共进入无敌状态{0}次"), target);
        }
    }

    protected override void OnStart()
    {
        FuryManager.onFuryStart += OnFuryStart;
    }

    /// <summary>
    /// The event is static, so without this the ended challenge would keep counting.
    /// </summary>
    protected override void OnEnd()
    {
        FuryManager.onFuryStart -= OnFuryStart;
    }

    void OnFuryStart()
    {
        UpdateProgress(1);
    }
}
