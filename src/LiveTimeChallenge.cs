using System.Collections;
using UnityEngine;

/// <summary>
/// Survive a time in one round.
/// </summary>
public class LiveTimeChallenge : ChallengeBase
{
    public LiveTimeChallenge()
    {
    }

    protected override void OnInit(ChallengeConfigProto challengeConfig, Hashtable customInfoHashTable)
    {
        // param1 holds the seconds to survive in one round.
        target = int.Parse(challengeConfig.param1);
        description = string.Format(LocalizationManager.Instance.LocalizationString("在1局中存活{0}秒"), target);
    }

    protected override void OnUpdate(float deltaTime)
    {
        if (!GameManager.isGameStart)
        {
            return;
        }
        // SingleGameTime is the current round's play time: it restarts at 0 with each round and
        // stands still while the game is paused. Progress keeps the longest round so far.
        int seconds = Mathf.Min((int)GameManager.GetInstance().SingleGameTime, target);
        if (seconds > progress)
        {
            UpdateProgress(seconds - progress);
        }
    }
}
