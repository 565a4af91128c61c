/*
 * Shows the button's state by activating one set of GameObjects and deactivating the other when
 * the button goes up or down.
 */
using UnityEngine;

namespace UniButton
{
    [AddComponentMenu("UniButton/Input/Button/Renderer/ButtonRenderer_GameObjectActivation")]
    public class ButtonRenderer_GameObjectActivation : ButtonRenderer
    {
        public GameObject[] activateOnUp;
        public GameObject[] activateOnDown;

        protected override void SetUp()
        {
            // Because objects are deactivated before others are activated, an object listed in
            // both arrays ends active in either state; null entries are skipped.
            Activate(activateOnDown, false);
            Activate(activateOnUp, true);
        }

        protected override void SetDown()
        {
            Activate(activateOnUp, false);
            Activate(activateOnDown, true);
        }

        void Activate(GameObject[] a_rGameObjects, bool a_bActivate)
        {
            foreach (var currentObject in a_rGameObjects)
            {
                if (currentObject != null)
                {
                    currentObject.SetActive(a_bActivate);
                }
            }
        }
    }
}
