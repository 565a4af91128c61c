/*
 * Forwards the UniButton release event to a UnityEvent set in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UniButton
{
    [AddComponentMenu("UniButton/Input/ButtonActionTrigger_OnUp")]
    public class ButtonActionTrigger_OnUp : MonoBehaviour
    {
        public Button button;
        public UnityEvent onEvent;

        private void Awake()
        {
            // Subscribed here and removed in OnDestroy, so button must be assigned before Awake.
            button.onUp += OnEvent;
        }

        private void OnDestroy()
        {
            button.onUp -= OnEvent;
        }

        private void OnEvent()
        {
            onEvent.Invoke();
        }
    }
}
