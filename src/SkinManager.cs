/*
 * Manages skins. It reads skin types and skins from space-separated text tables. It restores owned
 * skins, seen ("clicked") skin ids, the selected skin and per-skin video-watch counts from
 * PlayerPrefs. LoadSkinConfigs must load the skin table before the owned-skin and video-progress
 * steps, because both resolve entries against it. Skins are unlocked through AddSkin, directly or
 * when AddWatchVideoTime reaches a skin's required view count. AddSkin saves the owned list and
 * broadcasts SKIN_UPDATED. GetRandomSkin draws a type by weight and then an unowned skin of that
 * type uniformly.
 */
using System;
using System.Collections.Generic;
using Scripts.Core.Message;
using Scripts.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

/// <summary>
/// One row of skin_level.txt: numeric id, name, and a colour parsed from an HTML colour string.
/// </summary>
public class SkinType
{
    public int id;
    public string name;
    public Color nameColor;
}

/// <summary>
/// Candidate for GetRandomSkin's weighted draw. type holds the type's list position plus one, and
/// proWeight holds the weight taken from Constant.SKIN_PROBABILITY at that position.
/// </summary>
public class SkinRandomIndex
{
    public int type;
    public int proWeight;
}

/// <summary>
/// Video-unlock progress for one skin. watchVideoTime is the persisted view count and
/// totalVideoTime is the count from the skin table at which the skin unlocks.
/// </summary>
public class SkinWatchVideoInfo
{
    public int id;
    public int watchVideoTime;
    public int totalVideoTime;

}

/// <summary>
/// One row of skin.txt. startColor is filled only for PURE and GRADUAL skins, and endColor only for
/// GRADUAL, so other classes keep the default Color.
/// </summary>
public class Skin
{
    public int id;
    public string name;
    public int typeid;
    public SkinClass skinClass;
    public int textureIndex;
    public Color startColor;
    public Color endColor;
    public int videoTime;
}

public class SkinManager : MonoBehaviour
{
    public Texture[] skins;
    private int _currentSkin;
    private int _currentLotterySkin;
    /// <summary>
    /// Owned skins, persisted as comma-separated ids under "CurrentSkins".
    /// </summary>
    private List<Skin> _currentSkins = new List<Skin>();
    /// <summary>
    /// Ids the player has already seen. IsNewSkin treats any id missing here as new.
    /// </summary>
    private List<int> _clickedSkins = new List<int>();
    /// <summary>
    /// Number of rows in skin.txt. HasAvaliableSkin compares the owned count against it.
    /// </summary>
    private int _totalSkinCount;
    private int _newSkinId;
    private List<SkinWatchVideoInfo> _skinWatchInfo = new  List<SkinWatchVideoInfo>();
    private int _currentVideoSkinId = -1;
    /// <summary>
    /// Starts at 1, the same default LoadCurrentSkins uses when "SelectedSkin" was never saved.
    /// </summary>
    private int _selectedSkinId = 1;
    private List<SkinType> _skinTypes = new List<SkinType>();
    private List<Skin> _skins = new List<Skin>();

    public bool IsSpeedUp = false;
    private static SkinManager _instance = null;

    private SkinManager()
    {
    }

    public int CurrentVideoSkinId
    {
        get { return _currentVideoSkinId; }
        set { _currentVideoSkinId = value; }
    }

    public int CurrentLotterySkin
    {
        get { return _currentLotterySkin; }
        set { _currentLotterySkin = value; }
    }

    public int CurrentSkin
    {
        get { return _currentSkin; }
        set { _currentSkin = value; }
    }

    public int NewSkinId
    {
        get { return _newSkinId; }
        set { _newSkinId = value; }
    }
    public int SelectedSkinId
    {
        get { return _selectedSkinId; }
        set { _selectedSkinId = value; }
    }

    private void Start()
    {
        MessageHandler.Instance.addListener(Messages.SKIN_CHANGED, SkinChanged);
    }
    void OnDestroy()
    {
        MessageHandler.Instance.removeListener(Messages.SKIN_CHANGED, SkinChanged);
    }
    /// <summary>
    /// Points the cached instance at the scene component, so Instance returns it instead of
    /// constructing one.
    /// </summary>
    void Awake()
    {
        _instance = this;
    }

    public static SkinManager Instance
    {
        get
        {
            if (ReferenceEquals(_instance, null))
            {
                _instance = new SkinManager();
            }
            return _instance;
        }
    }

    void Update()
    {
    }

    public List<SkinType> SkinTypes
    {
        get { return _skinTypes; }
        set { _skinTypes = value; }
    }

    public List<Skin> Skins
    {
        get { return _skins; }
        set { _skins = value; }
    }

    public void Init()
    {
        LoadSkinConfigs();
    }

    /// <summary>
    /// LoadSkinTypes and LoadSkins clear their lists first. The last three steps append and depend
    /// on _skins already being filled: LoadCurrentSkins looks up ids with GetSkinById, and
    /// LoadWatchVideoTime builds one entry per loaded skin.
    /// </summary>
    public void LoadSkinConfigs()
    {
        LoadSkinTypes();
        LoadSkins();
        LoadCurrentSkins();
        LoadClickedSkins();
        LoadWatchVideoTime();
    }

    /// <summary>
    /// Joins ids in list order. For example, owned skins 1, 4 and 7 are stored as "1,4,7", which
    /// LoadCurrentSkins splits back on commas.
    /// </summary>
    public void SaveSkins()
    {
        string ids = string.Empty;
        for (int i = 0; i < _currentSkins.Count; i++)
        {
            ids += _currentSkins[i].id;
            if (i != _currentSkins.Count - 1)
            {
                ids += ",";
            }
        }
        PlayerPrefs.SetString("CurrentSkins", ids);
    }

    /// <summary>
    /// Same comma-joined format as SaveSkins, under "ClickedSkins".
    /// </summary>
    public void SaveClickedSkins()
    {
        string ids = string.Empty;
        for (int i = 0; i < _clickedSkins.Count; i++)
        {
            ids += _clickedSkins[i].ToString();
            if (i != _clickedSkins.Count - 1)
            {
                ids += ",";
            }
        }
        PlayerPrefs.SetString("ClickedSkins", ids);
    }

    /// <summary>
    /// Builds a new list in table order. It is empty when no skin has that type id.
    /// </summary>
    public List<Skin> GetSkinsByType(int skinType)
    {
        List<Skin> skins = new List<Skin>();
        for (var i = 0; i < _skins.Count; i++)
        {
            if (_skins[i].typeid == skinType)
            {
                skins.Add(_skins[i]);
            }
        }
        return skins;
    }

    private void LoadCurrentSkins()
    {
        // The default "1" gives a player with no saved data skin 1. Every entry goes through
        // int.Parse, so the stored string must contain only comma-separated integers.
        string ids = PlayerPrefs.GetString("CurrentSkins", "1");
        string[] idsStringArray = ids.Split(',');
        for (int i = 0; i < idsStringArray.Length; i++)
        {
            Skin skin = GetSkinById(int.Parse(idsStringArray[i]));
            // An id that is no longer in the skin table is dropped.
            if (skin != null)
            {
                _currentSkins.Add(skin);
            }
        }

        _selectedSkinId = PlayerPrefs.GetInt("SelectedSkin", 1);
    }

    private void LoadClickedSkins()
    {
        // The default "1" marks skin 1 as already seen, so IsNewSkin(1) is false for a player with
        // no saved data.
        string ids = PlayerPrefs.GetString("ClickedSkins", "1");
        string[] idsStringArray = ids.Split(',');
        for (int i = 0; i < idsStringArray.Length; i++)
        {
            int id = int.Parse(idsStringArray[i]);
            _clickedSkins.Add(id);
        }
    }

    public bool HasThisSkin(int skinId)
    {
        for (int i = 0; i < _currentSkins.Count; i++)
        {
            if (_currentSkins[i].id == skinId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Each line is "id name colour", split on single spaces. If the colour string fails to parse,
    /// the name colour is white.
    /// </summary>
    private void LoadSkinTypes()
    {
        _skinTypes.Clear();
        string[] lines = null;
        try
        {
            string contents = FileReader.ReadFile("/Tables/skin_level.txt");
            // RemoveEmptyEntries drops blank lines, including the one after a trailing newline.
            lines = contents.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
        }
        catch (Exception e)
        {
            Debug.LogWarning(e.StackTrace);
            Debug.LogWarning(@"Read file fail/Tables/skin_level.txt");
        }

        for (int i = 0; i < lines.Length; i++)
        {
            string[] fields = lines[i].Split(' ');
            SkinType skinType = new SkinType();
            skinType.id = int.Parse(fields[0]);
            skinType.name = fields[1];
            Color color;
            if (!ColorUtility.TryParseHtmlString(fields[2], out color))
            {
                color = Color.white;
            }

            skinType.nameColor = color;

            _skinTypes.Add(skinType);

        }
    }

    /// <summary>
    /// Fields 0–5 are id, name, type id, SkinClass number, texture index and required video views.
    /// Fields 6–8 hold the start RGB (PURE and GRADUAL) and 9–11 the end RGB (GRADUAL only), each
    /// 0–255.
    /// </summary>
    private void LoadSkins()
    {
        _skins.Clear();
        string[] lines = null;
        try
        {
            string contents = FileReader.ReadFile("/Tables/skin.txt");
            lines = contents.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
        }
        catch (Exception e)
        {
            Debug.LogWarning(e.StackTrace);
            Debug.LogWarning(@"Read file fail/Tables/skin.txt");
        }

        for (int i = 0; i < lines.Length; i++)
        {
            string[] fields = lines[i].Split(' ');
            Skin skin = new Skin();
            skin.id = int.Parse(fields[0]);
            skin.name = fields[1];
            skin.typeid = int.Parse(fields[2]);
            skin.skinClass = (SkinClass)int.Parse(fields[3]);
            skin.textureIndex = int.Parse(fields[4]);
            skin.videoTime = int.Parse(fields[5]);
            if (skin.skinClass == SkinClass.PURE || skin.skinClass == SkinClass.GRADUAL)
            {
                // Scales 0–255 into Unity's 0–1 range, e.g. 255 becomes 1.0 and 51 becomes 0.2.
                // Alpha is not set here.
                skin.startColor.r = int.Parse(fields[6])/255f;
                skin.startColor.g = int.Parse(fields[7])/255f;
                skin.startColor.b = int.Parse(fields[8])/255f;
            }
            if (skin.skinClass == SkinClass.GRADUAL)
            {
                skin.endColor.r = int.Parse(fields[9])/255f;
                skin.endColor.g = int.Parse(fields[10])/255f;
                skin.endColor.b = int.Parse(fields[11])/255f;
            }
            _skins.Add(skin);

        }

        _totalSkinCount = _skins.Count;

    }

    /// <summary>
    /// Handles SKIN_CHANGED. Calls with anything other than exactly one argument are ignored. The
    /// argument only has to print as an integer, so a boxed int or a numeric string both work. The
    /// id is stored through Instance and persisted under "SelectedSkin".
    /// </summary>
    private void SkinChanged(params object[] objs)
    {
        if (objs == null || objs.Length != 1)
        {
            return;
        }

        int skinId = int.Parse(objs[0].ToString());
        SkinManager.Instance.SelectedSkinId = skinId;
        PlayerPrefs.SetInt("SelectedSkin", SkinManager.Instance.SelectedSkinId);
    }

    public Skin GetSkinById(int id)
    {
        for (int i = 0; i < _skins.Count; i++)
        {
            if (_skins[i].id == id)
            {
                return _skins[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Replaces the owned-list reference itself. Nothing is persisted until SaveSkins runs.
    /// </summary>
    public void SetCurrentSkins(List<Skin> skins)
    {
        _currentSkins = skins;
    }

    /// <summary>
    /// Returns the live list, so a caller's edits change the manager's owned skins directly.
    /// </summary>
    public List<Skin> GetCurrentSkins()
    {
        return _currentSkins;
    }

    public List<Skin> GetAllSkins()
    {
        return _skins;
    }

    /// <summary>
    /// Returns early for an id already owned. An id missing from the table still saves and
    /// broadcasts SKIN_UPDATED, with the list unchanged.
    /// </summary>
    public void AddSkin(int id)
    {
        if (HasThisSkin(id))
        {
            return;
        }

        Skin skin = GetSkinById(id);
        if (skin != null)
        {
            _currentSkins.Add(skin);
        }
        SaveSkins();
        MessageHandler.Instance.notify(Messages.SKIN_UPDATED);
    }

    /// <summary>
    /// Appends only ids not yet seen, which keeps the clicked list free of duplicates. Saves on
    /// every call.
    /// </summary>
    public void AddClickedSkin(int skinId)
    {
        if (Instance.IsNewSkin(skinId))
        {
            _clickedSkins.Add(skinId);
        }
        SaveClickedSkins();
    }

    public bool IsSkinNew(int skinId)
    {
        return false;
    }

    public void SetSkinNew(int skinId)
    {
    }

    public bool IsSkinLocked()
    {
        return false;
    }

    /// <summary>
    /// Compares against the singleton's selected id, not this component's field.
    /// </summary>
    public bool IsSkinSecleted(int skinId)
    {
        return skinId == Instance.SelectedSkinId;
    }

    //获取指定皮肤类型已经获得的数量
    public int GetActiveSkinByType(int typeId)
    {
        List<Skin> typeSkins = GetSkinsByType(typeId);
        int count = 0;
        for (int i = 0; i < typeSkins.Count; i++)
        {
            if (HasThisSkin(typeSkins[i].id))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Unowned skins of one type, in table order. GetSkinIdByRandomIndex indexes into this same
    /// ordering.
    /// </summary>
    public List<Skin> GetAvaliableSkinByType(int typeId)
    {
        List<Skin> typeSkins = GetSkinsByType(typeId);
        List<Skin> avaliableSkins = new List<Skin>();
        for (int i = 0; i < typeSkins.Count; i++)
        {
            if (!HasThisSkin(typeSkins[i].id))
            {
                avaliableSkins.Add(typeSkins[i]);
            }
        }
        return avaliableSkins;
    }
    /// <summary>
    /// Same count as GetAvaliableSkinByType(typeId).Count, without building the list.
    /// </summary>
    public int GetAvaliableSkinCountByType(int typeId)
    {
        List<Skin> typeSkins = GetSkinsByType(typeId);
        int count = 0;
        for (int i = 0; i < typeSkins.Count; i++)
        {
            if (!HasThisSkin(typeSkins[i].id))
            {
                count++;
            }
        }
        return count;
    }

    public bool IsNewSkin(int skinId)
    {
        for (int i = 0; i < _clickedSkins.Count; i++)
        {
            if (_clickedSkins[i] == skinId)
            {
                return false;
            }
        }
        return true;
    }


    //判断是否存在可获取的皮肤
    public bool HasAvaliableSkin()
    {
        // Decides by count alone. For example, 12 owned out of 12 table rows returns false.
        if (_currentSkins.Count >= _totalSkinCount)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// index must be in the range 0 up to, but not including, the number of unowned skins of that
    /// type.
    /// </summary>
    public int GetSkinIdByRandomIndex(int type, int index)
    {
        List<Skin> skins = GetAvaliableSkinByType(type);
        return skins[index].id;
    }

    /// <summary>
    /// Increments the matching entry and unlocks the skin only when the count becomes exactly equal
    /// to the total. For example, with a total of 3, going from 2 to 3 calls AddSkin,
    /// AddClickedSkin and the upload, while a later call going to 4 does not unlock again. The
    /// PlayerPrefs write runs for every entry on each call, not just the matched one.
    /// </summary>
    public void AddWatchVideoTime(int id)
    {
        for (int i = 0; i < _skinWatchInfo.Count; i++)
        {
            if (_skinWatchInfo[i].id == id)
            {
                _skinWatchInfo[i].watchVideoTime++;
                if (_skinWatchInfo[i].watchVideoTime == _skinWatchInfo[i].totalVideoTime)
                {
                    Instance.AddSkin(_skinWatchInfo[i].id);
                    Instance.AddClickedSkin(_skinWatchInfo[i].id);
                    Network.Instance.UploadUserSkin(null);
                }
            }
            PlayerPrefs.SetInt(string.Format("SkinWatchTime_{0}", _skinWatchInfo[i].id), _skinWatchInfo[i].watchVideoTime);          
        }
    }

    /// <summary>
    /// Remaining views, clamped at zero. For example, a total of 3 with 5 watched gives 0. An
    /// unknown id also gives 0.
    /// </summary>
    public int GetNeedWatchVideoTime(int skinId)
    {
        for (int i = 0; i < _skinWatchInfo.Count; i++)
        {
            if (_skinWatchInfo[i].id == skinId)
            {
                return Mathf.Max(0, _skinWatchInfo[i].totalVideoTime - _skinWatchInfo[i].watchVideoTime);
            }
        }
        return 0;
    }

    public int GetWatchVideo(int skinId)
    {
        // Returns 0 for a skin whose count was never saved.
        return PlayerPrefs.GetInt(string.Format("SkinWatchTime_{0}", skinId), 0);
    }

    /// <summary>
    /// Appends one entry per loaded skin, combining the table's required views with the saved
    /// count.
    /// </summary>
    public void LoadWatchVideoTime()
    {
        for (int i = 0; i < _skins.Count; i++)
        {
            SkinWatchVideoInfo videoInfo = new SkinWatchVideoInfo();
            videoInfo.id = _skins[i].id;
            videoInfo.totalVideoTime = _skins[i].videoTime;
            videoInfo.watchVideoTime = GetWatchVideo(_skins[i].id);
            _skinWatchInfo.Add(videoInfo);
        }
    }

    /// <summary>
    /// 判断当前情况下，是否可以用广告来解锁皮肤
    /// </summary>
    /// <returns></returns>
    public bool CanWatchAdsToUnlockSkin()
    {
        for (int i = 0; i < _skinWatchInfo.Count; i++)
        {
            // A skin whose table video count is 0 has nothing left to watch and never makes this
            // true.
            if (!HasThisSkin(_skinWatchInfo[i].id) && GetNeedWatchVideoTime(_skinWatchInfo[i].id) > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns -1 when every skin is owned. Type entries are built from list positions: weight
    /// SKIN_PROBABILITY[i] and type i + 1. The chosen type therefore matches table type ids only
    /// when those ids run 1, 2, 3 in list order.
    /// </summary>
    public int GetRandomSkin(int type = -1)
    {
        int totalWeight = 0;
        if (!HasAvaliableSkin())
        {
            return -1;
        }
        List<SkinRandomIndex> avaliableTypeWeights = new List<SkinRandomIndex>();
        for (int i = 0; i < _skinTypes.Count; i++)
        {
            if (GetAvaliableSkinCountByType(_skinTypes[i].id) > 0)
            {
                SkinRandomIndex index = new SkinRandomIndex();
                index.type = i + 1;
                index.proWeight = Constant.SKIN_PROBABILITY[i];
                avaliableTypeWeights.Add(index);
            }
        }

        for (int i = 0; i < avaliableTypeWeights.Count; i++)
        {
            totalWeight += avaliableTypeWeights[i].proWeight;
        }

        // Integer Random.Range excludes the maximum. With weights 60, 30 and 10 (total 100), a
        // draw of 75 passes the running total of 60 and stops at 90, selecting the second entry.
        float randomValue = Random.Range(0, totalWeight);
        int weightValue = 0;
        int randomTypeIndex = 0;
        for (int i = 0; i < avaliableTypeWeights.Count; i++)
        {
            weightValue += avaliableTypeWeights[i].proWeight;
            if (randomValue < weightValue)
            {
                randomTypeIndex = avaliableTypeWeights[i].type;
                break;
            }
        }
        int totalAvaliableSkinCount = GetAvaliableSkinCountByType(randomTypeIndex);
        // Integer Random.Range excludes the upper bound, so the index always falls within the
        // unowned list for that type.
        int randomSkinIndex = Random.Range(0, totalAvaliableSkinCount);
        return GetSkinIdByRandomIndex(randomTypeIndex, randomSkinIndex);
    }
}
