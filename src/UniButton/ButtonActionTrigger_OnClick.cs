/*
 * Forwards the UniButton click event to a UnityEvent set in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UniButton
{
    [AddComponentMenu("UniButton/Input/ButtonActionTrigger_OnClick")]
    public class ButtonActionTrigger_OnClick : MonoBehaviour
    {
        public Button button;
        public UnityEvent onEvent;

        void Awake()
        {
            // Subscribed here and removed in OnDestroy, so button must be assigned before Awake.
            button.onClick += OnEvent;
        }

        void OnDestroy()
        {
            button.onClick -= OnEvent;
        }

        void OnEvent()
        {
            onEvent.Invoke();
        }
    }
}
