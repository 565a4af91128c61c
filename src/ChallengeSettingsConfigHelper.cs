/*
 * Keeps the challenge settings table as a lazily read static list of reward score ranges, with
 * lookup, appending and writing back. The three header lines are kept verbatim for writing, and
 * each later row has a lower and an upper limit. GetConfigs reads on first use, LoadConfigs
 * re-reads, and SaveConfig writes the cached list with the headers from the last successful read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 挑战设置配置帮助类
/// </summary>
public static class ChallengeSettingsConfigHelper
{
    public static bool anyChange;
    private static List<ChallengeSettingsConfigProto> _localConfigs;

    /// <summary>
    /// Rows are keyed by their lower limit: an exact match is returned, the first one wins, and a
    /// value that falls inside a range but is not its lower limit returns null.
    /// </summary>
    public static ChallengeSettingsConfigProto GetConfigById(int rewardLowerLimit)
    {
        List<ChallengeSettingsConfigProto> localConfigs = GetConfigs();
        for (int i = 0; i < localConfigs.Count; i++)
        {
            ChallengeSettingsConfigProto localConfigProto = localConfigs[i];
            if (localConfigProto.rewardLowerLimit == rewardLowerLimit)
            {
                return localConfigProto;
            }
        }
        return null;
    }

    public static List<ChallengeSettingsConfigProto> GetConfigs()
    {
        if (_localConfigs == null)
        {
            _localConfigs = ReadConfigs();
        }
        return _localConfigs;
    }

    /// <summary>
    /// Changes only the cached list until SaveConfig.
    /// </summary>
    public static void AddConfig(ChallengeSettingsConfigProto proto)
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

    private static List<ChallengeSettingsConfigProto> ReadConfigs()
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
            // A failed read yields an empty list and keeps the earlier header values.
            return new List<ChallengeSettingsConfigProto>();
        }
        // Fewer than three lines means there are no rows and the headers are not updated.
        if (lines.Length < 3)
        {
            return new List<ChallengeSettingsConfigProto>();
        }
        fieldHeaderLine = lines[0];
        typeHeaderLine = lines[1];
        commentHeaderLine = lines[2];
        List<ChallengeSettingsConfigProto> configs = new List<ChallengeSettingsConfigProto>();
        for (int i = 3; i < lines.Length; i++)
        {
            try
            {
                // Both columns must parse as integers; a row that fails is skipped silently, and
                // extra columns are ignored.
                string[] sl = lines[i].Split(new string[] { "," }, StringSplitOptions.None);
                ChallengeSettingsConfigProto config = new ChallengeSettingsConfigProto();
                config.rewardLowerLimit = int.Parse(sl[0]);
                config.rewardUpperLimit = int.Parse(sl[1]);
                configs.Add(config);
            }
            catch
            {
            }
        }
        return configs;
    }

    private static void WriteConfigs(List<ChallengeSettingsConfigProto> configs)
    {
        List<string> lines = new List<string>();
        lines.Add(fieldHeaderLine);
        lines.Add(typeHeaderLine);
        lines.Add(commentHeaderLine);
        for (int i = 0; i < configs.Count; i++)
        {
            ChallengeSettingsConfigProto config = configs[i];
            // Null entries are not written.
            if (config == null)
            {
                continue;
            }
            string[] sl = new string[2];
            sl[0] = config.rewardLowerLimit.ToString();
            sl[1] = config.rewardUpperLimit.ToString();
            // Writes the two columns in the order ReadConfigs parses them.
            lines.Add(String.Join(",", sl));
        }
        ConfigurationUtils.WriteFile(Path, lines.ToArray());
    }

    private const string Path = "/Tables/Challenge/challengeSettings.txt";
    private static string fieldHeaderLine = string.Empty;
    private static string typeHeaderLine = string.Empty;
    private static string commentHeaderLine = string.Empty;
}
