using UnityEngine;

namespace UniButton
{
    /// <summary>
    /// Shows a button's state: SetDown on its onDown, SetUp on its onUp, while this component is
    /// enabled. Nothing is shown on enable, because subclasses may look up their targets in Start.
    /// </summary>
    public abstract class ButtonRenderer : MonoBehaviour
    {
        /// <summary>
        /// The button shown.
        /// </summary>
        public Button button;

        protected abstract void SetUp();

        protected abstract void SetDown();

        void OnEnable()
        {
            if (button != null)
            {
                button.onDown += SetDown;
                button.onUp += SetUp;
            }
        }

        void OnDisable()
        {
            if (button != null)
            {
                button.onDown -= SetDown;
                button.onUp -= SetUp;
            }
        }
    }
}
