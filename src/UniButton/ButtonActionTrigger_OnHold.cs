/*
 * Forwards the UniButton hold event to a UnityEvent; button must be assigned before Awake.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UniButton
{
	[AddComponentMenu("UniButton/Input/ButtonActionTrigger_OnHold")]
	public class ButtonActionTrigger_OnHold : MonoBehaviour
	{
		public Button button;
		public UnityEvent onEvent;

		void Awake()
		{
			button.onHold += OnEvent;
		}

		void OnDestroy()
		{
			button.onHold -= OnEvent;
		}

		void OnEvent()
		{
			onEvent.Invoke();
		}
	}
}
