using System;
using UnityEngine;

namespace UniButton
{
    [AddComponentMenu("UniButton/Input/Button/Button")]
    public class Button : MonoBehaviour
    {
        /// <summary>
        /// Seconds a press must last before onHold is raised (once per press).
        /// </summary>
        public float holdDelay = 0.5f;

        public Action onDown;
        public Action onHold;
        public Action onClick;
        public Action onUp;

        private bool pressed;
        private bool holdRaised;
        private float pressedTime;

        /// <summary>
        /// A press while already pressed does nothing, so onDown is raised once per press.
        /// </summary>
        public void Press()
        {
            if (pressed)
            {
                return;
            }
            pressed = true;
            holdRaised = false;
            pressedTime = 0.0f;
            if (onDown != null)
            {
                onDown();
            }
        }

        /// <summary>
        /// Ends the press: onClick, then onUp. A release without a press does nothing.
        /// </summary>
        public void Release()
        {
            if (!pressed)
            {
                return;
            }
            pressed = false;
            if (onClick != null)
            {
                onClick();
            }
            if (onUp != null)
            {
                onUp();
            }
        }

        void Update()
        {
            if (!pressed || holdRaised)
            {
                return;
            }
            pressedTime += Time.deltaTime;
            if (pressedTime >= holdDelay)
            {
                holdRaised = true;
                if (onHold != null)
                {
                    onHold();
                }
            }
        }
    }
}
