/*
 * Forwards the UniButton press-down event to a UnityEvent set in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UniButton
{
    [AddComponentMenu("UniButton/Input/ButtonActionTrigger_OnDown")]
    public class ButtonActionTrigger_OnDown : MonoBehaviour
    {
        public Button button;
        public UnityEvent onEvent;

        void Awake()
        {
            // Subscribed here and removed in OnDestroy, so button must be assigned before Awake.
            button.onDown += OnEvent;
        }

        void OnDestroy()
        {
            button.onDown -= OnEvent;
        }

        void OnEvent()
        {
            onEvent.Invoke();
        }
    }
}
