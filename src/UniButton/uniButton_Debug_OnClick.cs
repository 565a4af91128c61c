using UnityEngine;


namespace UniButton
{
  [AddComponentMenu ("UniButton/Input/uniButton_Debug_OnClick")]
  public class uniButton_Debug_OnClick : MonoBehaviour
  {
    private Button button;


    #region Method from MonoBehaviour

    private void Awake ()
    {
      // Retrieve a reference to button component to register for onClick event on it
      button          = GetComponent<Button>();
      // Requires a Button on the same GameObject.
      button.onClick += OnEvent;
    }

    private void OnDestroy ()
    {
      // Unsubscribe here so the button stops calling back into a destroyed logger.
      button.onClick -= OnEvent;
    }

    #endregion


    #region Private methods

    private void OnEvent ()
    {
      // On display a message that indicates the button that has been cliked
      Debug.Log ("On Click : " + this);
    }

    #endregion
  }
}
