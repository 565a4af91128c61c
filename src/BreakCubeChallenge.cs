/*
 * Tracks a challenge to break cubes, either in total or within a limited number of games. OnInit
 * picks a target pair from config or restores one from saved data, then builds a localized
 * description from cubeType: -1 counts star blocks, 0 counts any block, and a positive value
 * counts blocks whose StartValue is at least that value. Between OnStart and OnEnd, message
 * listeners add one progress per matching broken cube and count started games. When the game limit
 * is reached at start-up or at a game end, progress drops back to zero and the game count
 * restarts. FillPersistentCustomInfo writes exactly the three keys that OnInit's restore branch
 * reads back.
 */
using System.Collections;
using Scripts.Core.Message;
using SnakeBalls;

/// <summary>
/// 撞碎方块的挑战
/// </summary>
public class BreakCubeChallenge : ChallengeBase
{
    /// <summary>
    /// Number of games within which the target must be met; 0 means there is no game limit and
    /// progress keeps adding up across games.
    /// </summary>
    private int targetGameCount;
    /// <summary>
    /// Re-parsed from param3 on every init and never persisted, so a changed param3 applies even to
    /// restored progress.
    /// </summary>
    private int cubeType;

    /// <summary>
    /// Games started since the last reset; counted at GAME_START, so the game in progress is
    /// included when GAME_END checks the limit.
    /// </summary>
    private int playedGameCount;

    public BreakCubeChallenge()
    {
    }

    protected override void OnInit(ChallengeConfigProto challengeConfig, Hashtable customInfoHashTable)
    {
        // A null table means a fresh challenge; otherwise it holds the values written by
        // FillPersistentCustomInfo.
        if (customInfoHashTable == null)
        {
            // 从配置中挑选出一个要求
            int[] listTargetGameCount = StringUtils.ToIntArray(challengeConfig.param1);
            // The two parsed lists are treated as parallel: one random index picks a game count
            // and a cube target together, e.g. lists [0, 3] and [10, 20] with index 1 give 20
            // cubes within 3 games.
            int[] listTarget = StringUtils.ToIntArray(challengeConfig.param2);
            int randomIndex = RandomUtils.random.Next(listTargetGameCount.Length);
            targetGameCount = listTargetGameCount[randomIndex];
            target = listTarget[randomIndex];
            playedGameCount = 0;
        }
        else
        {
            // 从存储的数据中恢复前次挑战进度
            targetGameCount = (int)customInfoHashTable["targetGameCount"];
            target = (int)customInfoHashTable["target"];
            playedGameCount = (int)customInfoHashTable["playedGameCount"];
        }
        cubeType = int.Parse(challengeConfig.param3);
        // The description depends on targetGameCount, then target, then cubeType; any combination
        // outside these branches, such as target 0 or cubeType below -1, leaves description
        // unchanged.
        if (targetGameCount == 0)
        {
            if (target == 1)
            {
                if (cubeType == -1)
                {
                    description = string.Format(LocalizationManager.Instance.LocalizationString("撞碎{0}个星星方块"), target);
                }
                else if (cubeType == 0)
                {
                    description = string.Format(LocalizationManager.Instance.LocalizationString("撞碎{0}个方块"), target);
                }
                else if (cubeType > 0)
                {
                    description = string.Format(LocalizationManager.Instance.LocalizationString("撞碎{0}个数字大于{1}的方块"), target, cubeType);
                }
            }
            else if (target > 1)
            {
                if (cubeType == -1)
                {
                    description = string.Format(LocalizationManager.Instance.LocalizationString("总共撞碎{0}个星星方块"), target);
                }
                else if (cubeType == 0)
                {
                    description = string.Format(LocalizationManager.Instance.LocalizationString("总共撞碎{0}个方块"), target);
                }
                else if (cubeType > 0)
                {
                    description = string.Format(LocalizationManager.Instance.LocalizationString("总共撞碎{0}个数字大于{1}的方块"), target, cubeType);
                }
            }
        }
        else if (targetGameCount > 0)
        {
            // The one-game keys write the 1 into the text but keep the multi-game argument order,
            // so targetGameCount stays argument 0 and goes unused.
            if (targetGameCount == 1)
            {
                if (cubeType == -1)
                {
                    description = string.Format(LocalizationManager.Instance.LocalizationString("在1局中撞碎{1}个星星方块以上"), targetGameCount, target);
                }
                else if (cubeType == 0)
                {
                    description = string.Format(LocalizationManager.Instance.LocalizationString("在1局中撞碎{1}个方块以上"), targetGameCount, target);
                }
                else if (cubeType > 0)
                {
                    description = string.Format(LocalizationManager.Instance.LocalizationString("在1局中撞碎{1}个数字大于{2}的方块以上"), targetGameCount, target, cubeType);
                }
            }
            else
            {
                if (cubeType == -1)
                {
                    description = string.Format(LocalizationManager.Instance.LocalizationString("在{0}局中撞碎{1}个星星方块以上"), targetGameCount, target);
                }
                else if (cubeType == 0)
                {
                    description = string.Format(LocalizationManager.Instance.LocalizationString("在{0}局中撞碎{1}个方块以上"), targetGameCount, target);
                }
                else if (cubeType > 0)
                {
                    description = string.Format(LocalizationManager.Instance.LocalizationString("在{0}局中撞碎{1}个数字大于{2}的方块以上"), targetGameCount, target, cubeType);
                }
            }
        }
    }

    /// <summary>
    /// Hashtable.Add throws on a duplicate key, so the table passed in must not already hold these
    /// keys.
    /// </summary>
    protected override void FillPersistentCustomInfo(Hashtable customInfoHashTable)
    {
        customInfoHashTable.Add("targetGameCount", targetGameCount);
        customInfoHashTable.Add("target", target);
        customInfoHashTable.Add("playedGameCount", playedGameCount);
    }

    protected override void OnStart()
    {
        MessageHandler.Instance.addListener(Messages.GAME_START, OnGameStart);
        MessageHandler.Instance.addListener(Messages.GAME_END, OnGameEnd);
        // BREAKING_CUBE handlers expect the broken Block as the first argument.
        MessageHandler.Instance.addListener(Messages.BREAKING_CUBE, OnBreakingCube);
        // 启动时检查一下是否需要重置进度
        CheckOrResetProgress();
    }

    protected override void OnEnd()
    {
        // Must remove exactly the listeners OnStart added, or a finished challenge would keep
        // counting.
        MessageHandler.Instance.removeListener(Messages.GAME_START, OnGameStart);
        MessageHandler.Instance.removeListener(Messages.GAME_END, OnGameEnd);
        MessageHandler.Instance.removeListener(Messages.BREAKING_CUBE, OnBreakingCube);
    }

    void OnGameStart(object[] args)
    {
        playedGameCount++;
        // A zero delta leaves the count unchanged.
        UpdateProgress(0);
    }

    void OnGameEnd(object[] args)
    {
        CheckOrResetProgress();
    }

    void OnBreakingCube(object[] args)
    {
        Block block = (Block)args[0];
        // Example: cubeType 5 counts blocks with StartValue 5, 6 and up; cubeType 0 counts every
        // block whatever its type; star blocks count only when cubeType is -1.
        if (cubeType == -1 && block._blockType == DATATYPE.STARBLOCK)
        {
            UpdateProgress(1);
        }
        else if (cubeType == 0)
        {
            UpdateProgress(1);
        }
        else if (cubeType > 0 && block.StartValue >= cubeType)
        {
            UpdateProgress(1);
        }
    }

    /// <summary>
    /// 检查或重置进度（当玩完指定局数依然没有完成指定撞击目标时重置进度）
    /// </summary>
    void CheckOrResetProgress()
    {
        // Without a game limit this never resets. Example: 20 cubes within 3 games, 12 broken when
        // the third game ends: lastChallengeProgress becomes 12 and progress returns to 0.
        if (targetGameCount > 0 && playedGameCount >= targetGameCount)
        {
            playedGameCount = 0;
            // 记录最近一次被重置进度时的撞击数
            GameManager.GetInstance().lastChallengeProgress = progress;
            // Subtracting the whole current progress brings it to zero.
            UpdateProgress(-progress);
        }
    }
}
