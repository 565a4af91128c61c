using System.Collections;
using Scripts.Core.Message;
using SnakeBalls;

/// <summary>
/// Die on a star block.
/// </summary>
public class DieInStarCubeChallenge : ChallengeBase
{
    public DieInStarCubeChallenge()
    {
    }

    protected override void OnInit(ChallengeConfigProto challengeConfig, Hashtable customInfoHashTable)
    {
        // param1 holds the number of deaths on a star block.
        target = int.Parse(challengeConfig.param1);
        if (target == 1)
        {
            description = string.Format(LocalizationManager.Instance.LocalizationString("撞上星星方块死亡1次"), target);
        }
        else
        {
            description = string.Format(LocalizationManager.Instance.LocalizationString("撞上星星方块死亡{0}次"), target);
        }
    }

    protected override void OnStart()
    {
        MessageHandler.Instance.addListener(Messages.SNAKE_DIE, OnSnakeDie);
    }

    protected override void OnEnd()
    {
        MessageHandler.Instance.removeListener(Messages.SNAKE_DIE, OnSnakeDie);
    }

    void OnSnakeDie(object[] args)
    {
        // SNAKE_DIE is sent by the player's snake only, with the block that took its last ball.
        Block block = args.Length > 0 ? args[0] as Block : null;
        if (block != null && block._blockType == DATATYPE.STARBLOCK)
        {
            UpdateProgress(1);
        }
    }
}
