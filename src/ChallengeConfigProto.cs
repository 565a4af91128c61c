/*
 * Holds one row of the challenge table; its three params stay raw text for each challenge type to
 * parse.
 */
using UnityEngine;

/// <summary>
/// 挑战配置产品类
/// </summary>
public class ChallengeConfigProto
{
    public int challengeId;
    public int challengeType;
    public string description;
    public string param1;
    public string param2;
    public string param3;
    public bool anyChange;
}
