/*
 * Shows a user-agreement popup whose two link buttons open the protocol and privacy windows
 * through WindowManager. Agreeing stores a PlayerPrefs flag and closes the popup, and refusing
 * quits the application.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{

  public class UIPopupUserProtocol : MonoBehaviour
  {
    public Button _btnUserProtocol;
    public Button _btnUserPrivacy;
    public Button _btnAgree;
    public Button _btnRefuse;

    void Start()
    {
      EventTriggerListener.Get(_btnUserProtocol.gameObject).onClick += UserProtocolBtnClicked;
      EventTriggerListener.Get(_btnUserPrivacy.gameObject).onClick += UserPrivacyBtnClicked;
      EventTriggerListener.Get(_btnAgree.gameObject).onClick += AgreeBtnClicked;
      EventTriggerListener.Get(_btnRefuse.gameObject).onClick += RefuseBtnClicked;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void AgreeBtnClicked(GameObject obj)
    {
      // The flag is written before the popup is destroyed, so the agreement is saved through
      // PlayerPrefs.
      PlayerPrefs.SetInt("HasShowPrivacy1", 1);
      Destroy(gameObject);
    }

    public void UserPrivacyBtnClicked(GameObject obj)
    {
      WindowManager.Instance.ShowUserPrivacy();
    }

    public void UserProtocolBtnClicked(GameObject obj)
    {
      WindowManager.Instance.ShowUserProtocol();
    }

    public void RefuseBtnClicked(GameObject obj)
    {
      Application.Quit();
    }
  }
}
