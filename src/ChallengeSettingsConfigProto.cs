using UnityEngine;

/// <summary>
/// 挑战设置配置产品类
/// </summary>
public class ChallengeSettingsConfigProto
{
    /// <summary>
    /// 奖励参考积分的下限
    /// </summary>
    public int rewardLowerLimit;

    /// <summary>
    /// 奖励参考积分的上限
    /// </summary>
    public int rewardUpperLimit;

    /// <summary>
    /// 该配置是否和文本配置不一致
    /// </summary>
    public bool anyChange;
}
