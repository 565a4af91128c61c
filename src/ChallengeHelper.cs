/*
 * Persists and restores the challenge system's progress and merges server-sent challenge settings
 * into local config. The saved state is a JSON object in PlayerPrefs: Serialize packs a
 * ChallengeSystemPersistentInfo into a Hashtable and encodes it, while Deserialize decodes and
 * Unpack rebuilds it. Both fall back to a default state whenever the text or its fields cannot be
 * read. GenerateChallengeSequence and GetNextGroupId walk the group configs, and GetRandomReward
 * draws from the settings limits. SyncServerChallengeConfig writes changed challenge and reward
 * settings back through their config helpers, saving only when something changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// 挑战挑战辅助类
/// </summary>
public static class ChallengeHelper
{
    public static string LoadChallengeSystemStateInfoString()
    {
        // Returns an empty string when no state has been saved under this key.
        return PlayerPrefs.GetString("ChallengeSystemStateInfo", string.Empty);
    }

    public static void SaveChallengeSystemStateInfoString(string challengeSystemStateInfoString)
    {
        PlayerPrefs.SetString("ChallengeSystemStateInfo", challengeSystemStateInfoString);
        // Saving flushes PlayerPrefs right away instead of waiting for the application to quit.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 序列化挑战系统状态信息
    /// </summary>
    /// <param name="challengeSystemPersistentInfo"></param>
    /// <returns></returns>
    public static string SerializeChallengeSystemPersistentInfo(ChallengeSystemPersistentInfo challengeSystemPersistentInfo)
    {
        var hashtable = PackChallengeSystemPersistentInfo(challengeSystemPersistentInfo);
        return JSON.JsonEncode(hashtable);
    }

    public static Hashtable PackChallengeSystemPersistentInfo(ChallengeSystemPersistentInfo challengeSystemPersistentInfo)
    {
        var hashtable = new Hashtable();
        // Keys written here must match those read in UnpackChallengeSystemPersistentInfo: id,
        // sequence, sequence_idx, order_id, progress, state and custom_info.
        hashtable.Add("id", challengeSystemPersistentInfo.currentGroupId);
        var arrayList = new ArrayList();
        arrayList.AddRange(challengeSystemPersistentInfo.currentChallengeSequence);
        hashtable.Add("sequence", arrayList);
        hashtable.Add("sequence_idx", challengeSystemPersistentInfo.currentChallengeIndex);
        hashtable.Add("order_id", challengeSystemPersistentInfo.currentChallengeOrderId);
        hashtable.Add("progress", challengeSystemPersistentInfo.currentChallengePersistentInfo.progress);
        // The state is stored as its int value and cast back to ChallengeState on load.
        hashtable.Add("state", (int)challengeSystemPersistentInfo.currentChallengePersistentInfo.challengeState);
        var infoHashtable = new Hashtable();
        // The challenge's own custom info is already a JSON string, so it is nested as a string
        // value under _custom_field rather than merged into this object.
        infoHashtable.Add("_custom_field", challengeSystemPersistentInfo.currentChallengePersistentInfo.customInfo);
        hashtable.Add("custom_info", infoHashtable);
        return hashtable;
    }

    /// <summary>
    /// 反序列化挑战系统状态信息
    /// </summary>
    /// <param name="json"></param>
    /// <returns></returns>
    public static ChallengeSystemPersistentInfo DeserializeChallengeSystemPersistentInfo(string json)
    {
        Hashtable hashtable = null;
        try
        {
            // A parse failure is logged and leaves hashtable null, as does valid JSON that is not
            // an object; either way Unpack returns the default state.
            hashtable = JSON.JsonDecode(json) as Hashtable;
        }
        catch (Exception e)
        {
            Debug.LogError("解析json出错");
            Debug.LogException(e);
        }
        return UnpackChallengeSystemPersistentInfo(hashtable);
    }

    public static ChallengeSystemPersistentInfo UnpackChallengeSystemPersistentInfo(Hashtable challengeStateHashTable)
    {
        if (challengeStateHashTable == null)
        {
            return GetDefaultChallengeSystemPersistentInfo();
        }
        try
        {
            var info = new ChallengeSystemPersistentInfo();
            // Each read uses a direct cast, so a missing key or a value of another type throws and
            // is caught below, and the whole saved state is discarded for the default.
            info.currentGroupId = (int)challengeStateHashTable["id"];
            var seq = (challengeStateHashTable["sequence"] as ArrayList);
            // Cast<int> requires every element to be a boxed int.
            info.currentChallengeSequence = seq.Cast<int>().ToArray();
            info.currentChallengeIndex = (int)challengeStateHashTable["sequence_idx"];
            info.currentChallengeOrderId = (int)challengeStateHashTable["order_id"];
            var customInfo = challengeStateHashTable["custom_info"] as Hashtable;
            info.currentChallengePersistentInfo = new ChallengePersistentInfo
            {
                progress = (int)challengeStateHashTable["progress"],
                challengeState = (ChallengeState)(int)challengeStateHashTable["state"],
                customInfo = (string)customInfo["_custom_field"],
            };
            return info;
        }
        catch (Exception e)
        {
            Debug.LogErrorFormat("格式不正确");
            Debug.LogException(e);
            return GetDefaultChallengeSystemPersistentInfo();
        }
    }

    private static ChallengeSystemPersistentInfo GetDefaultChallengeSystemPersistentInfo()
    {
        var challengeSystemPersistentInfo = new ChallengeSystemPersistentInfo();

        // 对于没有存储记录的账户，提供默认的设置
        // 默认为挑战组1
        challengeSystemPersistentInfo.currentGroupId = 1;

        // 从挑战组里获取下次挑战序列，对于没有设置配置的账户，可能会返回为null
        challengeSystemPersistentInfo.currentChallengeSequence = GenerateChallengeSequence(challengeSystemPersistentInfo.currentGroupId);

        // 从挑战序列里获取下次挑战的序号
        challengeSystemPersistentInfo.currentChallengeIndex = 0;

        // 挑战ID - 1 正好是序号
        challengeSystemPersistentInfo.currentChallengeOrderId = 1;

        // 将持久化的挑战信息定为空
        challengeSystemPersistentInfo.currentChallengePersistentInfo = new ChallengePersistentInfo
        {
            progress = 0,
            challengeState = ChallengeState.Init,
            customInfo = string.Empty,
        };
        return challengeSystemPersistentInfo;
    }

    /// <summary>
    /// 生成挑战序列
    /// </summary>
    /// <param name="groupId"></param>
    /// <returns></returns>
    public static int[] GenerateChallengeSequence(int groupId)
    {
        var groupConfig = ChallengeGroupConfigHelper.GetConfigById(groupId);
        if (groupConfig == null)
        {
            return null;
        }
        // When isRandom is set, the array from ArrayUtils.GetCopy is shuffled, so each call may
        // return a different order; a missing group config yields null.
        var array = ArrayUtils.GetCopy(groupConfig.challengeSequence);
        if (groupConfig.isRandom)
        {
            ArrayUtils.Shuffle(array);
        }
        return array;
    }

    public static int GetNextGroupId(int groupId)
    {
        var configs = ChallengeGroupConfigHelper.GetConfigs();
        for (var i = 0; i < configs.Count; ++i)
        {
            if (configs[i].groupId == groupId)
            {
                // Returns the following group's id and clamps at the last one: with group ids 1, 2
                // and 3, passing 2 gives 3 and passing 3 gives 3 again. An id not in the list
                // gives 0.
                var nextIdx = Mathf.Min(configs.Count - 1, i + 1);
                return configs[nextIdx].groupId;
            }
        }
        return 0;
    }

    /// <summary>
    /// 获取一个介于设置奖励上下限之间的随机数字
    /// </summary>
    /// <returns></returns>
    public static int GetRandomReward()
    {
        var configs = ChallengeSettingsConfigHelper.GetConfigs();
        // Only the first settings entry is used, so the list must hold at least one; with limits
        // 10 and 20 this calls Next(10, 21).
        var settingsConfig = configs[0];
        return RandomUtils.random.Next(settingsConfig.rewardLowerLimit, settingsConfig.rewardUpperLimit + 1);
    }

    /// <summary>
    /// 同步后台配置
    /// </summary>
    /// <param name="config"></param>
    public static void SyncServerChallengeConfig(Hashtable config)
    {
        // Each entry under achievement needs an int id, an int type and a params list of strings;
        // the casts throw on anything else, and this method has no try block.
        var configList = config["achievement"] as ArrayList;
        for (int i = 0; i < configList.Count; i++)
        {
            var challengeHashTable = configList[i] as Hashtable;
            var challengeId = (int)challengeHashTable["id"];
            var type = (int)challengeHashTable["type"];
            var paramList = challengeHashTable["params"] as ArrayList;
            // Up to three params are read, and missing positions become empty strings so they
            // compare equal to an empty stored param.
            var param1 = paramList.Count > 0 ? (string)paramList[0] : string.Empty;
            var param2 = paramList.Count > 1 ? (string)paramList[1] : string.Empty;
            var param3 = paramList.Count > 2 ? (string)paramList[2] : string.Empty;
            var challengeConfig = ChallengeConfigHelper.GetConfigById(challengeId);
            if (challengeConfig != null)
            {
                // 检查是不是需要修改现有的配置
                if (challengeConfig.challengeType != type)
                {
                    challengeConfig.challengeType = type;
                    challengeConfig.anyChange = true;
                }
                if (challengeConfig.param1 != param1)
                {
                    challengeConfig.param1 = param1;
                    challengeConfig.anyChange = true;
                }
                if (challengeConfig.param2 != param2)
                {
                    challengeConfig.param2 = param2;
                    challengeConfig.anyChange = true;
                }
                if (challengeConfig.param3 != param3)
                {
                    challengeConfig.param3 = param3;
                    challengeConfig.anyChange = true;
                }
                if (challengeConfig.anyChange)
                {
                    ChallengeConfigHelper.anyChange = true;
                }
            }
            else
            {
                // 新加入的挑战配置
                challengeConfig = new ChallengeConfigProto
                {
                    challengeId = challengeId,
                    challengeType = type,
                    description = string.Empty,
                    param1 = param1,
                    param2 = param2,
                    param3 = param3,
                };
                ChallengeConfigHelper.AddConfig(challengeConfig);
                ChallengeConfigHelper.anyChange = true;
            }
        }
        if (ChallengeConfigHelper.anyChange)
        {
            // 如果有配置改变了，则立即保存
            ChallengeConfigHelper.SaveConfig();
        }
        // The reward limits are required int fields of the server table. They update the first
        // settings entry, or create one when the list is empty, and the settings are saved only if
        // a value changed or an entry was added.
        var rewardLowerLimit = (int)config["rewardLowerLimit"];
        var rewardUpperLimit = (int)config["rewardUpperLimit"];
        var configs = ChallengeSettingsConfigHelper.GetConfigs();
        if (configs.Count > 0)
        {
            var challengeSettingsConfig = configs[0];
            if (challengeSettingsConfig.rewardLowerLimit != rewardLowerLimit)
            {
                challengeSettingsConfig.rewardLowerLimit = rewardLowerLimit;
                challengeSettingsConfig.anyChange = true;
            }
            if (challengeSettingsConfig.rewardUpperLimit != rewardUpperLimit)
            {
                challengeSettingsConfig.rewardUpperLimit = rewardUpperLimit;
                challengeSettingsConfig.anyChange = true;
            }
            if (challengeSettingsConfig.anyChange)
            {
                ChallengeSettingsConfigHelper.anyChange = true;
            }
        }
        else
        {
            configs.Add(new ChallengeSettingsConfigProto()
            {
                rewardLowerLimit = rewardLowerLimit,
                rewardUpperLimit = rewardUpperLimit,
            });
            ChallengeSettingsConfigHelper.anyChange = true;
        }
        if (ChallengeSettingsConfigHelper.anyChange)
        {
            ChallengeSettingsConfigHelper.SaveConfig();
        }
    }
}
