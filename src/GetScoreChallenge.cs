using System.Collections;
using Scripts.Core.Message;
using UnityEngine;

/// <summary>
/// Reach a score in one round.
/// </summary>
public class GetScoreChallenge : ChallengeBase
{
    public GetScoreChallenge()
    {
    }

    protected override void OnInit(ChallengeConfigProto challengeConfig, Hashtable customInfoHashTable)
    {
        // param1 holds the score to reach in one round.
        target = int.Parse(challengeConfig.param1);
        description = string.Format(LocalizationManager.Instance.LocalizationString("在1局中获得{0}分"), target);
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
        // The round's score is read after every change; the reset to 0 at round end never lowers
        // progress, which keeps the best round so far.
        int score = Mathf.Min(GameManager.score, target);
        if (score > progress)
        {
            UpdateProgress(score - progress);
        }
    }
}
