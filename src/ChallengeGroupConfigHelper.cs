/*
 * Keeps the challenge group table as a lazily read static list, with lookup by group id, appending
 * and writing back. The file begins with three header lines kept verbatim for writing; each later
 * row has a group id, a random flag and a challenge sequence. GetConfigs reads on first use,
 * LoadConfigs re-reads, and SaveConfig writes the cached list under the headers from the last
 * successful read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 挑战组配置帮助类
/// </summary>
public static class ChallengeGroupConfigHelper
{
    public static bool anyChange;
    private static List<ChallengeGroupConfigProto> _localConfigs;

    /// <summary>
    /// First match wins for duplicate group ids; null when none matches.
    /// </summary>
    public static ChallengeGroupConfigProto GetConfigById(int groupId)
    {
        List<ChallengeGroupConfigProto> localConfigs = GetConfigs();
        for (int i = 0; i < localConfigs.Count; i++)
        {
            ChallengeGroupConfigProto localConfigProto = localConfigs[i];
            if (localConfigProto.groupId == groupId)
            {
                return localConfigProto;
            }
        }
        return null;
    }

    public static List<ChallengeGroupConfigProto> GetConfigs()
    {
        if (_localConfigs == null)
        {
            _localConfigs = ReadConfigs();
        }
        return _localConfigs;
    }

    /// <summary>
    /// Updates only the cached list; SaveConfig is needed to persist it.
    /// </summary>
    public static void AddConfig(ChallengeGroupConfigProto proto)
    {
        _localConfigs.Add(proto);
    }

    public static void LoadConfigs()
    {
        _localConfigs = ReadConfigs();
    }

    public static void SaveConfig()
    {
        WriteConfigs(_localConfigs);
    }

    private static List<ChallengeGroupConfigProto> ReadConfigs()
    {
        ConfigurationUtils.InitFile(Path);
        string[] lines = null;
        try
        {
            lines = ConfigurationUtils.ReadFile(Path);
        }
        catch (Exception e)
        {
            Debug.LogError("Read file fail:" + Path);
            Debug.LogException(e);
            // On a read failure an empty list is returned and the headers keep their earlier
            // values.
            return new List<ChallengeGroupConfigProto>();
        }
        if (lines.Length < 3)
        {
            return new List<ChallengeGroupConfigProto>();
        }
        fieldHeaderLine = lines[0];
        typeHeaderLine = lines[1];
        commentHeaderLine = lines[2];
        List<ChallengeGroupConfigProto> configs = new List<ChallengeGroupConfigProto>();
        for (int i = 3; i < lines.Length; i++)
        {
            try
            {
                // The third column holds the whole sequence, so the sequence's own separator must
                // not be a comma or it would be split apart here; bad rows throw and are skipped.
                string[] sl = lines[i].Split(new string[] { "," }, StringSplitOptions.None);
                ChallengeGroupConfigProto config = new ChallengeGroupConfigProto();
                config.groupId = int.Parse(sl[0]);
                // bool.Parse accepts "True" or "False" in any letter case, which is what
                // isRandom.ToString() writes back.
                config.isRandom = bool.Parse(sl[1]);
                config.challengeSequence = StringUtils.ToIntArray(sl[2]);
                configs.Add(config);
            }
            catch
            {
            }
        }
        return configs;
    }

    private static void WriteConfigs(List<ChallengeGroupConfigProto> configs)
    {
        List<string> lines = new List<string>();
        lines.Add(fieldHeaderLine);
        lines.Add(typeHeaderLine);
        lines.Add(commentHeaderLine);
        for (int i = 0; i < configs.Count; i++)
        {
            ChallengeGroupConfigProto config = configs[i];
            // Null entries are skipped on write.
            if (config == null)
            {
                continue;
            }
            string[] sl = new string[3];
            sl[0] = config.groupId.ToString();
            sl[1] = config.isRandom.ToString();
            // BuildString is the write-side counterpart of the ToIntArray call in ReadConfigs.
            sl[2] = StringUtils.BuildString(config.challengeSequence);
            lines.Add(String.Join(",", sl));
        }
        ConfigurationUtils.WriteFile(Path, lines.ToArray());
    }

    private const string Path = "/Tables/Challenge/challengeGroup.txt";
    private static string fieldHeaderLine = string.Empty;
    private static string typeHeaderLine = string.Empty;
    private static string commentHeaderLine = string.Empty;
}
