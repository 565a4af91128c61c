/*
 * Keeps two pools of names read from text tables, one used when the language is Chinese and one
 * for every other language, and returns a random entry. Init reloads both pools; each is cleared
 * first, so repeated calls do not add duplicates. GetRandomName picks the pool from
 * LocalizationManager.Instance.Language. Before LocalizationManager.Init runs, that field holds
 * its default, Chinese.
 */
using System.Collections.Generic;
using UnityEngine;
using Scripts.GameLogic.Common;
using Scripts.GameLogic.Managers;
using Scripts.GameLogic.SkillSystem;
using Scripts.Tables;

public class NameManager : MonoBehaviour {
    private static NameManager _instance = null;

    List<string> _names = new List<string>();
    List<string> _englishNames = new List<string>();

    private NameManager() {
    }

    // Use this for initialization
    void Start() {
    }
    
    void OnDestroy() {
    }

    void Awake() {
        _instance = this;
    }

    public static NameManager Instance {
        get {
            if (ReferenceEquals(_instance, null)) {
                _instance = new NameManager();
            }

            return _instance;
        }
    }

    public void Init() {
        LoadNameConfigs();
    }

    /// <summary>
    /// Random.Range with ints excludes the maximum, so a pool of 5 names gives an index from 0 to
    /// 4.
    /// </summary>
    public string GetRandomName() {
        if (LocalizationManager.Instance.Language == LocalizationManager.SystemLanguage.Chinese) {
            return _names[Random.Range(0, _names.Count)];
        }
        else {
            return _englishNames[Random.Range(0, _englishNames.Count)];
        }
    }

    private void LoadNameConfigs() {
        _names.Clear();

        #region  读取文本
        // Starts as an empty array rather than null, so a failed read leaves zero names and the
        // loop below simply does nothing.
        string[] lines = new string[0];
        try
        {
            string fileText = FileReader.ReadFile("/Tables/name.txt");
            lines = fileText.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e.StackTrace);
            Debug.LogWarning("Read file fail" + "/Tables/name.txt");
        }
        #endregion

        // When the read fails, lines stays empty and the English names still load.
        for (int i = 0; i < lines.Length; i++) {
            _names.Add(lines[i]);
        }

        _englishNames.Clear();

        // The same empty start keeps a failed English read from touching the Chinese list already
        // loaded.
        string[] englishLines = new string[0];
        try
        {
            string fileText = FileReader.ReadFile("/Tables/name_en.txt");
            englishLines = fileText.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e.StackTrace);
            Debug.LogWarning("Read file fail" + "/Tables/name_en.txt");
        }

        for (int i = 0; i < englishLines.Length; i++) {
            _englishNames.Add(englishLines[i]);
        }
    }
}
