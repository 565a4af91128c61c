/// <summary>
/// 挑战持久化信息
/// </summary>
public class ChallengePersistentInfo
{
    /// <summary>
    /// 挑战进度
    /// </summary>
    public int progress;

    /// <summary>
    /// 挑战状态
    /// </summary>
    public ChallengeState challengeState;

    /// <summary>
    /// 自定义的存储信息
    /// </summary>
    public string customInfo;
}
