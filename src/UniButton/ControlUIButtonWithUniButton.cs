/*
 * Drives a Unity UI Button from a UniButton by replaying down, up and click as pointer events, so
 * the UI button shows its pressed state and fires its onClick.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UniButton
{
    [AddComponentMenu("UniButton/Input/ControlUIButtonWithUniButton")]
    public class ControlUIButtonWithUniButton : MonoBehaviour
    {
        public Button button;
        public UnityEngine.UI.Button uiButton;

        PointerEventData eventData;

        /// <summary>
        /// Created on first use and reused for every forwarded event, with default values such as
        /// the left button.
        /// </summary>
        PointerEventData EventData
        {
            get
            {
                if (eventData == null)
                {
                    eventData = new PointerEventData(EventSystem.current);
                }

                return eventData;
            }
        }

        void Awake()
        {
            button.onDown += OnDown;
            button.onUp += OnUp;
            button.onClick += OnClick;
        }

        void OnDestroy()
        {
            button.onDown -= OnDown;
            button.onUp -= OnUp;
            button.onClick -= OnClick;
        }

        void OnDown()
        {
            var cacheEventData = EventData;
            // Enter comes first because a Selectable shows its pressed state only while the
            // pointer counts as both inside and down.
            uiButton.OnPointerEnter(cacheEventData);
            uiButton.OnPointerDown(cacheEventData);
        }

        void OnUp()
        {
            uiButton.OnPointerUp(EventData);
        }

        void OnClick()
        {
            uiButton.OnPointerClick(EventData);
        }
    }
}
