/*
 * Holds the direction of the last swipe on the touch controller as a unit vector. It starts as
 * forward. Each swipe sets it to right or left when horizontal movement dominates, and to up or
 * down otherwise. It keeps that value between swipes.
 */
using UnityEngine;
using UniButton;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/GameSwipe")]
    public class GameSwipe : MonoBehaviour
    {
        public TouchButtonController touchButtonController;

        private static GameSwipe instance;
        private Vector3 direction = Vector3.zero;

        public static GameSwipe Instance
        {
            get { return instance; }
        }

        public Vector3 CurrentDirection
        {
            get { return direction; }
        }

        void Awake()
        {
            if ( instance == null )
            {
                instance = this;
                touchButtonController.onSwipe += OnSwipe;
                // The default before any swipe. Swipes only ever produce x or y axes, never
                // forward again.
                direction = Vector3.forward;
            }
            else
            {
                Debug.LogWarning("A singleton can only be instantiated once!");
                Destroy(gameObject);
            }
        }

        void OnDestroy()
        {
            if ( instance == this )
            {
                instance = null;
            }

            // remove all listeners
            if ( touchButtonController != null )
            {
                touchButtonController.onSwipe -= OnSwipe;
            }
        }

        private void OnSwipe(bool swiping)
        {
            // Events with swiping false leave the direction unchanged.
            if (swiping)
            {
                Vector2 dir = touchButtonController.CurrentTouchPosition - touchButtonController.StartTouchPosition;

                // Ties go vertical: a drag of (30, 30) gives up, and (-40, 10) gives left.
                // Mathf.Sign(0) is 1, so a zero drag gives up.
                if (Mathf.Abs(dir.x) > Mathf.Abs(dir.y))
                {
                    direction = Vector3.right * Mathf.Sign(dir.x);
                }
                else
                {
                    direction = Vector3.up * Mathf.Sign(dir.y);
                }
            }
        }
    }
}
