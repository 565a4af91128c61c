// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode: reads the controls that
// UnityEngine.StandIn holds (set by the player and the tests).
using System.Collections.Generic;

namespace UnityEngine
{
    // Unity's key codes, only the keys the game reads.
    public enum KeyCode
    {
        None = 0,
        Space = 32,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        O = 111,
        S = 115,
        X = 120,
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public partial class Input
    {
        static bool s_MultiTouchEnabled = true;

        static Input()
        {
            StandIn.OnReset += () => s_MultiTouchEnabled = true;
        }

        public static bool multiTouchEnabled
        {
            get { return s_MultiTouchEnabled; }
            set { s_MultiTouchEnabled = value; }
        }

        public static Vector3 mousePosition
        {
            get { return StandIn.MousePosition; }
        }

        public static bool anyKeyDown
        {
            get { return StandIn.KeysDownThisFrame.Count > 0 || StandIn.MouseDownThisFrame; }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return StandIn.KeysDownThisFrame.Contains(key);
        }

        // Only button 0 (the left button) exists in the stand-in.
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && StandIn.MouseDownThisFrame;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && StandIn.MouseUpThisFrame;
        }

        public static int touchCount
        {
            get { return StandIn.Touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return StandIn.Touches[index];
        }

        public static Touch[] touches
        {
            get { return StandIn.Touches.ToArray(); }
        }
    }
}
