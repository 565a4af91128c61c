/*
 * Turns a drag on the touch controller into a horizontal steering value and relays its press to
 * the static onDown event. Horizontal is the x distance from the touch start to the current
 * position, in pixels. While usePhysical is set, that distance is converted to centimeters using
 * the screen DPI, so a drag of the same length gives the same value on different screens. The
 * debug fields keep the last converted values for inspection.
 */
using UnityEngine;
using UniButton;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/GameStick")]
    public class GameStick : MonoBehaviour
    {
        public static System.Action onDown;

        public TouchButtonController touchButtonController;
        public MyTouchController myTouchController;

        public float defaultDPI = 326;
        public float inchToCentimeters = 2.54f;

        /// <summary>
        /// Not serialized, so it is true on every new instance whatever the scene data holds.
        /// </summary>
        [System.NonSerialized]
        public bool usePhysical = true;

        private static GameStick instance;

        public static GameStick Instance
        {
            get { return instance; }
        }

        public float Horizontal
        {
            get
            {
                var horizontal = myTouchController.CurrentTouchPosition.x - myTouchController.StartTouchPosition.x;
                if (usePhysical)
                {
                    float dpi = Screen.dpi;
                    // Screen.dpi reports 0 when the DPI is unknown; defaultDPI is used then.
                    if (dpi <= 0)
                    {
                        dpi = defaultDPI;
                    }

                    debug_dpi = dpi;
                    // Pixels divided by DPI gives inches, and multiplying by 2.54 gives
                    // centimeters: a 163-pixel drag at 326 DPI is 0.5 inch, which is 1.27 cm.
                    var distanceInCentimeters = inchToCentimeters*(horizontal/dpi);
                    return debug_horizontal = debug_distanceInCentimeters = distanceInCentimeters;
                }

                return horizontal;
            }
        }

        public float debug_dpi = 0.0f;
        public float debug_distanceInCentimeters = 0.0f;
        public float debug_horizontal = 0.0f;

        void Awake()
        {
            if ( instance == null )
            {
                instance = this;

                // Only the instance that wins the singleton check subscribes to the press.
                myTouchController.onDown += OnDown;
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
            if ( myTouchController != null )
            {
                myTouchController.onDown -= OnDown;
            }
        }

        private void OnDown()
        {
            if (onDown != null)
            {
                onDown();
            }
        }
    }
}
