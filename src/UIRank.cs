using Scripts.Core.Message;
using Scripts.Core.Resource;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Leaderboard screen; the back button closes it.
/// </summary>
public class UIRank : MonoBehaviour
{
  public Button _btnBackToMainMenu;

  // Start is called before the first frame update
  void Start()
  {
    EventTriggerListener.Get(_btnBackToMainMenu.gameObject).onClick += BtnBackToMainMenuClicked;
  }

  public void BtnBackToMainMenuClicked(GameObject obj)
  {
    Destroy(gameObject);
  }
}
