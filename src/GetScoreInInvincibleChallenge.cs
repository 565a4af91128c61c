using System.Collections;
using Scripts.Core.Message;
using SnakeBalls;
using UnityEngine;

/// <summary>
/// Score while invincible (fury).
/// </summary>
public class GetScoreInInvincibleChallenge : ChallengeBase
{
    public GetScoreInInvincibleChallenge()
    {
    }

    protected override void OnInit(ChallengeConfigProto challengeConfig, Hashtable customInfoHashTable)
    {
        // param1 holds the total score to gain while fury is on, over any number of rounds.
        target = int.Parse(challengeConfig.param1);
        description = string.Format(LocalizationManager.Instance.LocalizationString("在无敌状态下总共获得{0}分"), target);
    }

    protected override void OnStart()
    {
        MessageHandler.Instance.addListener(Messages.SCORE_CHANGED, OnScoreChanged);
    }

    protected override void OnEnd()
    {
        MessageHandler.Instance.removeListener(Messages.SCORE_CHANGED, OnScoreChanged);
    }

    void OnScoreChanged(object[] args)
    {
        // Only gains count; the resets send 0 or a negative delta.
        int delta = (int)args[0];
        if (delta > 0 && FuryManager.Instance != null && FuryManager.Instance.FuryInProgress)
        {
            UpdateProgress(Mathf.Min(delta, target - progress));
        }
    }
}
