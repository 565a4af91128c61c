/*
 * Maps each ChallengeType to a creator so that challenges can be built from a challenge id.
 * CreateChallenge looks up the config, casts its type and calls the registered creator, which
 * constructs the concrete class and runs ChallengeBase.Init with the order id, config and saved
 * info.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 挑战工厂
/// </summary>
public static class ChallengeFactory
{
    /// <summary>
    /// 挑战类型到创建函数的映射字典
    /// </summary>
    private static readonly Dictionary<ChallengeType, Func<int, ChallengeConfigProto, ChallengePersistentInfo, ChallengeBase>> challengeCreatorDictionary;

    /// <summary>
    /// 创建指定的挑战
    /// </summary>
    /// <param name="orderId">该挑战步骤在挑战序列的序号</param>
    /// <param name="challengeId">目标挑战的ID</param>
    /// <param name="challengePersistentInfo">已持久化保存过的挑战信息，没有则先传入null</param>
    /// <returns>新创建的挑战操作类</returns>
    public static ChallengeBase CreateChallenge(int orderId, int challengeId, ChallengePersistentInfo challengePersistentInfo)
    {
        try
        {
            var config = ChallengeConfigHelper.GetConfigById(challengeId);
            // The config stores the type as an int, and the cast does not check that it names a
            // defined ChallengeType, so unknown values fall through to the null return.
            var type = (ChallengeType)config.challengeType;
            // Types with no registered creator yield null rather than throwing. Any exception from
            // the config lookup or Init is logged and also yields null, so callers must check for
            // null.
            if (challengeCreatorDictionary.ContainsKey(type))
            {
                var factoryFunc = challengeCreatorDictionary[type];
                return factoryFunc(orderId, config, challengePersistentInfo);
            }
            return null;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return null;
        }
    }

    /// <summary>
    /// 把挑战的构造封装起来，方便以后应对构造函数可能发生的变化
    /// </summary>
    /// <typeparam name="T">具体挑战类型</typeparam>
    /// <param name="orderId">该挑战步骤在挑战序列的序号</param>
    /// <param name="challengeConfig">静态配置信息</param>
    /// <param name="challengePersistentInfo">已持久化保存过的挑战信息，没有则先传入null</param>
    /// <returns></returns>
    private static ChallengeBase CreateChallenge<T>(int orderId, ChallengeConfigProto challengeConfig, ChallengePersistentInfo challengePersistentInfo) where T : ChallengeBase, new()
    {
        // Requires a parameterless constructor, and Init must follow before the challenge is used.
        var challenge = new T();
        challenge.Init(orderId, challengeConfig, challengePersistentInfo);
        return challenge;
    }

    static ChallengeFactory()
    {
        // Registers ten challenge types; a type left out here makes CreateChallenge return null
        // for every challenge configured with it.
        challengeCreatorDictionary = new Dictionary<ChallengeType, Func<int, ChallengeConfigProto, ChallengePersistentInfo, ChallengeBase>>
        {
            {ChallengeType.CompleteGame, CreateChallenge<CompleteGameChallenge>},
            {ChallengeType.BreakCube, CreateChallenge<BreakCubeChallenge>},
            {ChallengeType.ReachSnakeLength, CreateChallenge<ReachSnakeLengthChallenge>},
            {ChallengeType.EatFood, CreateChallenge<EatFoodChallenge>},
            {ChallengeType.LiveTime, CreateChallenge<LiveTimeChallenge>},
            {ChallengeType.GetScore, CreateChallenge<GetScoreChallenge>},
            {ChallengeType.GetScoreInInvincible, CreateChallenge<GetScoreInInvincibleChallenge>},
            {ChallengeType.DieInStarCube, CreateChallenge<DieInStarCubeChallenge>},
            {ChallengeType.GetScoreNoStarCubeBroken, CreateChallenge<GetScoreNoStarCubeBrokenChallenge>},
            {ChallengeType.GetInvincible, CreateChallenge<GetInvincibleChallenge>},
        };
    }
}
