/*
 * Shows a one-button message popup. SetMessage writes the text into both labels but shows only
 * one, _message when needTrans is true. Closing destroys the popup, tells WindowManager it is
 * hidden, and quits if needQuit was set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
  public class UIMessageBox : MonoBehaviour
  {
    public Text _message;
    public Text _messageNoTrans;
    public Button _btnDarkClose;

    public bool needQuit;

    void Start()
    {
      EventTriggerListener.Get(_btnDarkClose.gameObject).onClick += CloseBtnClicked;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetMessage(string message, bool needTrans = true, bool needQuit = false)
    {
      _message.text = message;
      _messageNoTrans.text = message;

      if (needTrans)
      {
        _messageNoTrans.gameObject.SetActive(false);
        _message.gameObject.SetActive(true);
      }
      else
      {
        _messageNoTrans.gameObject.SetActive(true);
        _message.gameObject.SetActive(false);
      }

      this.needQuit = needQuit;
    }

    public void CloseBtnClicked(GameObject obj)
    {
      // DestroyImmediate removes the popup before HideMessageBox runs, not at frame end.
      DestroyImmediate(gameObject);
      WindowManager.Instance.HideMessageBox();

      if (needQuit)
      {
        Application.Quit();
      }
    }
  }
}
