/*
 * A two-button dialog: Start hooks both buttons through EventTriggerListener, the close button
 * destroys this dialog object at once, and the confirm button quits the application.
 */
using UnityEngine;
using UnityEngine.UI;
using Scripts.Core.Message;

namespace Scripts.UI
{
	public class UIAlert : MonoBehaviour {
		public Button _btnConfirm;
		public Button _btnClose;
		void Start()
		{
			EventTriggerListener.Get(_btnClose.gameObject).onClick += CloseBtnClicked;
			EventTriggerListener.Get(_btnConfirm.gameObject).onClick += ConfirmBtnClicked;
		}

		public void CloseBtnClicked(GameObject obj)
		{
			DestroyImmediate(gameObject);
		}

		public void ConfirmBtnClicked(GameObject obj)
		{
			Application.Quit();
		}
 
        void OnDestroy()
        {

        }
    }
}
