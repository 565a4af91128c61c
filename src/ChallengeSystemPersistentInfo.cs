/// <summary>
/// 挑战系统持久化信息
/// </summary>
public class ChallengeSystemPersistentInfo
{
    /// <summary>
    /// 当前挑战组编号
    /// </summary>
    public int currentGroupId;

    /// <summary>
    /// 当前挑战组挑战顺序
    /// </summary>
    public int[] currentChallengeSequence;

    /// <summary>
    /// 当前挑战序号
    /// </summary>
    public int currentChallengeIndex;

    /// <summary>
    /// 当前挑战次序编号
    /// </summary>
    public int currentChallengeOrderId;

    /// <summary>
    /// 当前挑战的持久化信息
    /// </summary>
    public ChallengePersistentInfo currentChallengePersistentInfo;
}
