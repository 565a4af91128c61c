using UnityEngine;

/// <summary>
/// 挑战组配置产品类
/// </summary>
public class ChallengeGroupConfigProto
{
    /// <summary>
    /// 挑战组ID
    /// </summary>
    public int groupId;

    /// <summary>
    /// 是否随机
    /// </summary>
    public bool isRandom;

    /// <summary>
    /// 挑战顺序
    /// </summary>
    public int[] challengeSequence;

    /// <summary>
    /// 该配置是否和文本配置不一致
    /// </summary>
    public bool anyChange;
}
