using System.IO;
using UnityEngine;

/// <summary>
/// Reads the read-only data files shipped under streaming assets.
/// </summary>
public static class FileReader
{
    // The path is appended as is, so it starts with its own separator, e.g. "/Tables/skin.txt".
    public static string ReadFile(string path)
    {
        return File.ReadAllText(Application.streamingAssetsPath + path);
    }
}
