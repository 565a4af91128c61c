/*
 * The splash screen. For the "Others" language it loads the English logo and hides the banner and
 * author text, then shows the version. A DOTween sequence waits 2 s and fades the canvas out over
 * 1 s. It then opens the playing and start UIs, sets the certificate flag, shows the real-name
 * input and destroys the splash.
 */
using Scripts.GameLogic;
using Scripts.UI;
using Scripts.Utils;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Scripts.Core.Resource;

public class UILoading : MonoBehaviour
{
    public Image logoImage;
    public GameObject bannerNode;

    public Text authorText;

    public Text _versionCode;

    void Start()
    {
        if (LocalizationManager.Instance.Language == LocalizationManager.SystemLanguage.Others)
        {
            // The English logo is loaded by resource path, so the asset must stay at this path.
            AssetRef.SetImage(logoImage, "Prefab/UI/Localization/en/ui_splash_logo_en");
            bannerNode.SetActive(false);
            authorText.gameObject.SetActive(false);
        }

        Sequence sequence = DOTween.Sequence();
        // The delay plus the 1 s fade puts the hand-off callback about 3 s after Start.
        sequence.SetDelay(2f);
        sequence.Append(_canvasGroup.DOFade(0, 1));
        sequence.AppendCallback(() =>
        {
            WindowManager.Instance.ShowPlayingUI();
            WindowManager.Instance.ShowStartUI();
            GameManager.GetInstance().HasCertificateInited = true;
            GameManager.GetInstance().ShowRealNameInputUI();
            Destroy(gameObject);
        });
        sequence.SetLoops(1);

        // The version code is shown with a "v" prefix.
        _versionCode.text = string.Format("v{0}", GameManager.GetInstance().VersionCode);
    }

    public CanvasGroup _canvasGroup;
}
