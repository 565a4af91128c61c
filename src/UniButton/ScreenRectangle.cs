using System;
using UnityEngine;

namespace UniButton
{
    /// <summary>
    /// A rectangle given in fractions of the screen (0..1, origin at the bottom left), so it keeps
    /// its place at any resolution.
    /// </summary>
    [Serializable]
    public class ScreenRectangle
    {
        public float x = 0.0f;
        public float y = 0.0f;
        public float width = 1.0f;
        public float height = 1.0f;

        /// <summary>
        /// The rectangle in pixels. The camera is not needed: the fractions are of the whole
        /// screen.
        /// </summary>
        public Rect GetScreenRectangleInPixel(Camera a_rCamera)
        {
            return new Rect(x * Screen.width, y * Screen.height, width * Screen.width, height * Screen.height);
        }
    }
}
