/*
 * Maps relative paths onto Unity's read-only streaming assets folder and its writable persistent
 * data folder. InitFile copies a file from the first to the second once and leaves a sibling
 * ".check" marker so later calls skip the copy. ReadFile and WriteFile then work line by line on
 * that persistent copy, so InitFile should run before the first read of a path.
 */
using System.IO;
using UnityEngine;

public static class ConfigurationUtils {
    // Final paths: "$streamingAssetsPath$relativePath" | "$persistentDataPath$relativePath"
    public static string GetInitPath (string relativePath) {
        return Application.streamingAssetsPath + relativePath;
    }

    public static string GetFilePath (string relativePath) {
        return Application.persistentDataPath + relativePath;
    }

    public static void InitFile (string relativePath) {
        var check_suffix = ".check";
        var file_path = GetFilePath(relativePath);
        var check_file = file_path + check_suffix;
        // If not initialized yet, init from "$streamingAssetsPath$relativePath"
        if (File.Exists(check_file)) return;

        var init_path = GetInitPath(relativePath);
        var www = new WWW(init_path);
        while (!www.isDone) { }
        var fileInfo = new FileInfo ( file_path );
        fileInfo.Directory.Create (); // If given path exits, nothing will happen.
        File.WriteAllBytes(file_path, www.bytes);
        www.Dispose();
        // The marker is written only after the bytes are on disk, so a failure before this point
        // leaves no marker and the next InitFile call copies again.
        File.WriteAllText(check_file, string.Empty);
    }

    /// Read local files from "Application.persistentDataPath$relativePath"
    public static string[] ReadFile (string relativePath) {
        var file_path = GetFilePath(relativePath);
        return File.ReadAllLines(file_path);
    }

    /// Write local files "Application.persistentDataPath$relativePath"
    public static void WriteFile (string relativePath, string[] lines) {
        var file_path = GetFilePath(relativePath);
        File.WriteAllLines(file_path, lines);
    }
}
