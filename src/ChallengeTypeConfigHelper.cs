/*
 * Keeps the challenge type table as a lazily read static list, with lookup by type number,
 * appending and writing back. The three header lines are kept verbatim for writing; each later row
 * has five columns: type, description and three params kept as raw text. GetConfigs reads on first
 * use, LoadConfigs re-reads, and SaveConfig writes the cached list under the headers from the last
 * successful read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 挑战类型配置帮助类
/// </summary>
public static class ChallengeTypeConfigHelper
{
    public static bool anyChange;
    private static List<ChallengeTypeConfigProto> _localConfigs;

    /// <summary>
    /// Linear scan by type number; the first match wins and a missing type returns null.
    /// </summary>
    public static ChallengeTypeConfigProto GetConfigById(int challengeType)
    {
        List<ChallengeTypeConfigProto> localConfigs = GetConfigs();
        for (int i = 0; i < localConfigs.Count; i++)
        {
            ChallengeTypeConfigProto localConfigProto = localConfigs[i];
            if (localConfigProto.challengeType == challengeType)
            {
                return localConfigProto;
            }
        }
        return null;
    }

    public static List<ChallengeTypeConfigProto> GetConfigs()
    {
        if (_localConfigs == null)
        {
            _localConfigs = ReadConfigs();
        }
        return _localConfigs;
    }

    /// <summary>
    /// Affects only the cached list until SaveConfig writes it.
    /// </summary>
    public static void AddConfig(ChallengeTypeConfigProto proto)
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

    private static List<ChallengeTypeConfigProto> ReadConfigs()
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
            // On a read failure an empty list is returned and the headers keep their values.
            return new List<ChallengeTypeConfigProto>();
        }
        // A file with fewer than three lines yields no rows and leaves the headers untouched.
        if (lines.Length < 3)
        {
            return new List<ChallengeTypeConfigProto>();
        }
        fieldHeaderLine = lines[0];
        typeHeaderLine = lines[1];
        commentHeaderLine = lines[2];
        List<ChallengeTypeConfigProto> configs = new List<ChallengeTypeConfigProto>();
        for (int i = 3; i < lines.Length; i++)
        {
            try
            {
                // Text fields must not contain commas, because the split does not handle quoting;
                // a row with under five columns or a non-integer type is skipped.
                string[] sl = lines[i].Split(new string[] { "," }, StringSplitOptions.None);
                ChallengeTypeConfigProto config = new ChallengeTypeConfigProto();
                config.challengeType = int.Parse(sl[0]);
                config.description = sl[1];
                config.param1 = sl[2];
                config.param2 = sl[3];
                config.param3 = sl[4];
                configs.Add(config);
            }
            catch
            {
            }
        }
        return configs;
    }

    private static void WriteConfigs(List<ChallengeTypeConfigProto> configs)
    {
        List<string> lines = new List<string>();
        lines.Add(fieldHeaderLine);
        lines.Add(typeHeaderLine);
        lines.Add(commentHeaderLine);
        for (int i = 0; i < configs.Count; i++)
        {
            ChallengeTypeConfigProto config = configs[i];
            // Null entries are skipped on write.
            if (config == null)
            {
                continue;
            }
            string[] sl = new string[5];
            sl[0] = config.challengeType.ToString();
            sl[1] = config.description;
            sl[2] = config.param1;
            sl[3] = config.param2;
            sl[4] = config.param3;
            // Column order mirrors ReadConfigs.
            lines.Add(String.Join(",", sl));
        }
        ConfigurationUtils.WriteFile(Path, lines.ToArray());
    }

    private const string Path = "/Tables/Challenge/challengeType.txt";
    private static string fieldHeaderLine = string.Empty;
    private static string typeHeaderLine = string.Empty;
    private static string commentHeaderLine = string.Empty;
}
