/*
 * Keeps the challenge table as a lazily read static list of rows from a comma-separated text file,
 * with lookup by id, appending and writing back. The first three file lines are headers kept
 * verbatim in static fields so WriteConfigs can reproduce them; data rows start at the fourth line
 * with six columns: id, type, description, param1, param2, param3. GetConfigs reads on first use,
 * LoadConfigs forces a re-read, and SaveConfig writes the cached list with the headers captured by
 * the last successful read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 挑战配置帮助类
/// </summary>
public static class ChallengeConfigHelper
{
    /// <summary>
    /// Public flag that ChallengeManager reads after a server sync to decide whether the current
    /// challenge must be rebuilt.
    /// </summary>
    public static bool anyChange;
    private static List<ChallengeConfigProto> _localConfigs;

    /// <summary>
    /// Linear scan: with duplicate ids the first row wins, and an unknown id returns null.
    /// </summary>
    public static ChallengeConfigProto GetConfigById(int challengeId)
    {
        List<ChallengeConfigProto> localConfigs = GetConfigs();
        for (int i = 0; i < localConfigs.Count; i++)
        {
            ChallengeConfigProto localConfigProto = localConfigs[i];
            if (localConfigProto.challengeId == challengeId)
            {
                return localConfigProto;
            }
        }
        return null;
    }

    public static List<ChallengeConfigProto> GetConfigs()
    {
        if (_localConfigs == null)
        {
            _localConfigs = ReadConfigs();
        }
        return _localConfigs;
    }

    /// <summary>
    /// Only changes the cached list; nothing reaches the file until SaveConfig.
    /// </summary>
    public static void AddConfig(ChallengeConfigProto proto)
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

    private static List<ChallengeConfigProto> ReadConfigs()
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
            // A failed read yields an empty list and leaves the header fields as they were.
            return new List<ChallengeConfigProto>();
        }
        // Fewer than three lines means there are no rows; the headers are not updated either.
        if (lines.Length < 3)
        {
            return new List<ChallengeConfigProto>();
        }
        fieldHeaderLine = lines[0];
        typeHeaderLine = lines[1];
        commentHeaderLine = lines[2];
        List<ChallengeConfigProto> configs = new List<ChallengeConfigProto>();
        for (int i = 3; i < lines.Length; i++)
        {
            try
            {
                // The split does not handle quoting, so description and params must contain no
                // commas; a row with too few columns or a non-integer id or type throws and is
                // silently skipped.
                string[] sl = lines[i].Split(new string[] { "," }, StringSplitOptions.None);
                ChallengeConfigProto config = new ChallengeConfigProto();
                config.challengeId = int.Parse(sl[0]);
                config.challengeType = int.Parse(sl[1]);
                config.description = sl[2];
                config.param1 = sl[3];
                config.param2 = sl[4];
                config.param3 = sl[5];
                configs.Add(config);
            }
            catch
            {
            }
        }
        return configs;
    }

    private static void WriteConfigs(List<ChallengeConfigProto> configs)
    {
        List<string> lines = new List<string>();
        lines.Add(fieldHeaderLine);
        lines.Add(typeHeaderLine);
        lines.Add(commentHeaderLine);
        for (int i = 0; i < configs.Count; i++)
        {
            ChallengeConfigProto config = configs[i];
            // Null entries are dropped instead of being written as blank rows.
            if (config == null)
            {
                continue;
            }
            string[] sl = new string[6];
            sl[0] = config.challengeId.ToString();
            sl[1] = config.challengeType.ToString();
            sl[2] = config.description;
            sl[3] = config.param1;
            sl[4] = config.param2;
            sl[5] = config.param3;
            // Column order mirrors ReadConfigs, so a written file reads back into the same rows.
            lines.Add(String.Join(",", sl));
        }
        ConfigurationUtils.WriteFile(Path, lines.ToArray());
    }

    private const string Path = "/Tables/Challenge/challenge.txt";
    private static string fieldHeaderLine = string.Empty;
    private static string typeHeaderLine = string.Empty;
    private static string commentHeaderLine = string.Empty;
}
