/*
 * Turns a touch or a mouse click that starts inside one of the zones into a press of
 * controlledButton, and its end into a release. Each frame, Update either looks for a new press or
 * follows the current one. The two paths share the touched, swiping and position fields. Only one
 * press is followed at a time, and touches take priority over the mouse. EndPress ends every
 * press, and it sends onSwipe(false) only after onSwipe(true), so the two calls always come in
 * pairs.
 */
using System;
using UnityEngine;

namespace UniButton
{
    /// <summary>
    /// Presses controlledButton when a touch (or, with no touches, the mouse) starts inside one of
    /// the enabled TouchZoneBase components on this object and its active children, and releases
    /// it when that touch ends.
    /// </summary>
    [AddComponentMenu("UniButton/Input/Touch/TouchButtonController")]
    public class TouchButtonController : MonoBehaviour
    {
        public Button controlledButton;

        /// <summary>
        /// Distance in pixels from the start point past which onSwipe(true) is raised.
        /// </summary>
        public float swipeDistance = 50.0f;

        /// <summary>
        /// true once a press has moved past swipeDistance, false when that press ends.
        /// </summary>
        public Action<bool> onSwipe;

        /// <summary>
        /// Chooses the Update path. It is true from StartPress until EndPress.
        /// </summary>
        private bool touched;
        private bool touchedByMouse;
        /// <summary>
        /// Meaningful only while touched is true and touchedByMouse is false. It identifies the
        /// followed finger across frames.
        /// </summary>
        private int fingerId;
        /// <summary>
        /// Keeps onSwipe(true) to at most one call per press.
        /// </summary>
        private bool swiping;
        private Vector2 startTouchPosition;
        private Vector2 currentTouchPosition;

        public Vector2 StartTouchPosition
        {
            get { return startTouchPosition; }
        }

        public Vector2 CurrentTouchPosition
        {
            get { return currentTouchPosition; }
        }

        void Update()
        {
            if (touched)
            {
                UpdatePress();
            }
            else
            {
                TryStartPress();
            }
        }

        /// <summary>
        /// Update stops running while the component is disabled. Releasing here keeps the button
        /// from staying pressed.
        /// </summary>
        void OnDisable()
        {
            if (touched)
            {
                EndPress();
            }
        }

        private void TryStartPress()
        {
            // While any finger is down, the mouse is ignored. Only the first began touch inside a
            // zone is taken; others starting in the same frame are dropped.
            if (Input.touchCount > 0)
            {
                foreach (Touch tTouch in Input.touches)
                {
                    if (tTouch.phase == TouchPhase.Began && IsInZones(tTouch.position))
                    {
                        fingerId = tTouch.fingerId;
                        touchedByMouse = false;
                        StartPress(tTouch.position);
                        return;
                    }
                }
            }
            else if (Input.GetMouseButtonDown(0))
            {
                Vector2 f2MousePosition = Input.mousePosition;
                if (IsInZones(f2MousePosition))
                {
                    touchedByMouse = true;
                    StartPress(f2MousePosition);
                    // A click that goes down and up within one frame ends at once.
                    if (Input.GetMouseButtonUp(0))
                    {
                        EndPress();
                    }
                }
            }
        }

        private void UpdatePress()
        {
            // A mouse press follows the pointer until button 0 comes up. Touches are not looked at
            // during it.
            if (touchedByMouse)
            {
                MovePress(Input.mousePosition);
                if (Input.GetMouseButtonUp(0))
                {
                    EndPress();
                }
                return;
            }

            Touch tTouch;
            // A finger that is no longer reported has ended its touch.
            if (!TouchUtility.TryGetTouchByFingerId(fingerId, out tTouch))
            {
                EndPress();
                return;
            }
            MovePress(tTouch.position);
            if (tTouch.phase == TouchPhase.Ended || tTouch.phase == TouchPhase.Canceled)
            {
                EndPress();
            }
        }

        private void StartPress(Vector2 a_f2ScreenPoint)
        {
            touched = true;
            swiping = false;
            startTouchPosition = a_f2ScreenPoint;
            currentTouchPosition = a_f2ScreenPoint;
            if (controlledButton != null)
            {
                controlledButton.Press();
            }
        }

        private void MovePress(Vector2 a_f2ScreenPoint)
        {
            currentTouchPosition = a_f2ScreenPoint;
            // With swipeDistance 50 and a start at (100,100), a point at (130,140) is 50 away, so
            // the swipe starts there because the test is >=.
            if (!swiping && (currentTouchPosition - startTouchPosition).magnitude >= swipeDistance)
            {
                swiping = true;
                if (onSwipe != null)
                {
                    onSwipe(true);
                }
            }
        }

        private void EndPress()
        {
            touched = false;
            if (controlledButton != null)
            {
                controlledButton.Release();
            }
            // Clears swiping so the next press can raise onSwipe(true) again.
            if (swiping)
            {
                swiping = false;
                if (onSwipe != null)
                {
                    onSwipe(false);
                }
            }
        }

        private bool IsInZones(Vector2 a_f2ScreenPoint)
        {
            // The zones are fetched on every check, so a zone added or disabled at runtime counts
            // at once. A match in any one zone is enough.
            TouchZoneBase[] rZones = GetComponentsInChildren<TouchZoneBase>();
            foreach (TouchZoneBase rZone in rZones)
            {
                if (rZone.enabled && rZone.ContainsScreenPoint(a_f2ScreenPoint))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
