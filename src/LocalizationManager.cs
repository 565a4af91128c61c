/*
 * Looks up display strings by key in a text table for the current language. Init picks Chinese
 * when Unity's system language name contains "Chinese" and Others for anything else, then reads
 * the table. Each line splits on "--" into columns, and the enum value is used directly as the
 * column index. Chinese (0) therefore returns column 0, the key itself, and Others returns column
 * 1. Unknown keys come back unchanged.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Scripts.Common;
using Scripts.GameLogic.Managers;
using Scripts.UI;
using Scripts.Utils;

public class LocalizationManager : MonoBehaviour {
    /// <summary>
    /// Member order is the column index, so reordering or inserting members changes which column
    /// LocalizationString returns.
    /// </summary>
    public enum SystemLanguage {
        Chinese,        // 中文
        Others,         // 其他
    }


    private SystemLanguage _language;
    private static LocalizationManager _instance = null;

    private List<List<string>> langs;

    private LocalizationManager() {
	}

    public SystemLanguage Language {
        get { return _language; }
        set { _language = value; }
    }

	// Use this for initialization
	void Start() {
    }

    public void Init() {
        langs = new List<List<string>>();
        
        Debug.Log("torlatia language:" + Application.systemLanguage.ToString());
        // Contains matches both ChineseSimplified and ChineseTraditional.
        if (Application.systemLanguage.ToString().Contains("Chinese")) {
            _language = SystemLanguage.Chinese;
        }
        else {
            _language = SystemLanguage.Others;
        }

        LoadLanguage();
    }

    void Awake() {
        _instance = this;
    }

    public static LocalizationManager Instance {
        get {
            if (ReferenceEquals(_instance, null)) {
                _instance = new LocalizationManager();
            }

            return _instance;
        }
    }

    private void LoadLanguage() {
        #region  读取文本
        string[] lines = null;
        try
        {
            string fileText = FileReader.ReadFile("/Tables/localization.txt");
            lines = fileText.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e.StackTrace);
            Debug.LogWarning("Read file fail" + "/Tables/localization.txt");
        }
        #endregion

        for (int i = 0; i < lines.Length; i++) {
            // StringSplitOptions.None keeps empty columns, so "a----c" still puts c at index 2.
            string[] columns = lines[i].Split(new string[] { "--" }, System.StringSplitOptions.None);
            List<string> lineLangs = new List<string>();
            for (int j = 0; j < columns.Length; j ++) {
                lineLangs.Add(columns[j]);
            }
            langs.Add(lineLangs);
        }
    }

    /// <summary>
    /// Linear scan in file order; the first row whose column 0 equals the key wins.
    /// </summary>
    public string LocalizationString(string key) {
        for (int i = 0; i < langs.Count; i++) {
            if (langs[i][0] == key) {
                return langs[i][(int)_language];
            }
        }

        return key;
    }
}
