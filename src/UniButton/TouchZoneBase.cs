using UnityEngine;

namespace UniButton
{
    /// <summary>
    /// A screen area that a TouchButtonController on this object or a parent listens to.
    /// </summary>
    public abstract class TouchZoneBase : MonoBehaviour
    {
        public bool ContainsScreenPoint(Vector2 a_f2ScreenPoint)
        {
            return _ContainsScreenPoint(a_f2ScreenPoint, GetCamera());
        }

        protected abstract bool _ContainsScreenPoint(Vector2 a_f2ScreenPoint, Camera a_rCamera);

        protected virtual void DisplayGizmos(Camera a_rCamera)
        {
        }

        protected Camera GetCamera()
        {
            return Camera.main;
        }

        void OnDrawGizmos()
        {
            DisplayGizmos(GetCamera());
        }
    }
}
