/*
 * Holds one row of the challenge type table, with its params kept as unparsed text.
 */
using UnityEngine;

/// <summary>
/// 挑战类型配置产品类
/// </summary>
public class ChallengeTypeConfigProto
{
    public int challengeType;
    public string description;
    public string param1;
    public string param2;
    public string param3;
    public bool anyChange;
}
