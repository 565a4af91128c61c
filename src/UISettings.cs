using UnityEngine;
using UnityEngine.UI;

public class UISettings : MonoBehaviour
{
    public Button _restorePurchases;
    public Toggle _toggleSound;
    public Toggle _toggleMusic;
    public Button _btnDarkClose;
    // Start is called before the first frame update
    void Start()
    {
        _restorePurchases.onClick.AddListener(ClickRestorePurchases);
        _btnDarkClose.onClick.AddListener(ClickClose);
        _toggleSound.onValueChanged.AddListener(ChangeSoundState);
        _toggleMusic.onValueChanged.AddListener(ChangeMusicState);

        // Both settings default to 1 when they have never been saved.
        int soundState = PlayerPrefs.GetInt("SoundOn", 1);
        int musicState = PlayerPrefs.GetInt("MusicOn", 1);
        _toggleSound.isOn = soundState == 1 ? true : false;
        _toggleMusic.isOn = musicState == 1 ? true : false;
    }

    public void ClickRestorePurchases()
    {
        // A loading indicator is shown first, while restoring runs.
        WindowManager.Instance.ShowLoadingProgress(string.Empty);
        PurchaseManager.Instance.RestoreProduct();
    }

    public void ClickClose()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// The toggle value is passed straight to SetEffectOn and saved as 1 when true, the same value
    /// Start reads to turn the toggle on.
    /// </summary>
    public void ChangeSoundState(bool isOn)
    {
        SoundManager.GetInstance().SetEffectOn(isOn);
        PlayerPrefs.SetInt("SoundOn", isOn ? 1 : 0);
    }

    /// <summary>
    /// Music follows the same rule: the toggle value goes to SetBgmOn and is saved under "MusicOn".
    /// </summary>
    public void ChangeMusicState(bool isOn)
    {
        SoundManager.GetInstance().SetBgmOn(isOn);
        PlayerPrefs.SetInt("MusicOn", isOn ? 1 : 0);
    }
}
